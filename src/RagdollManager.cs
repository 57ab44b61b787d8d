using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RagdollManager : MonoBehaviour
{
    List<Rigidbody> rb = new List<Rigidbody>();
    public GameObject[] list;

    [SerializeField] private EnemyTriggerAction triggerAction;

    public bool attachToCenterOfMass;

    SpringJoint springJoint;
    public float maxDistance = 100f;
    public float spring = 50;
    public float damper = 5;
    public float drag = 10;
    public float angularDrag = 5;
    public float distance = 0.2f;
   
	/// <summary>
	/// All listed bones begin kinematic until StartRagdoll releases them.
	/// </summary>
	private void Start(){
        for (int i = 0; i < list.Length; i++)
        {
            rb.Add(list[i].GetComponent<Rigidbody>());
        }
        for (int c = 0; c < rb.Count; c++)
        {
            rb[c].isKinematic = true;
        }
    }

    public void StartRagdoll()
    {
        for (int c = 0; c < rb.Count; c++)
        {
            rb[c].isKinematic = false;
        }
    }

    /// <summary>
    /// A single kinematic dragger object is created on first use and reused; each call moves it to
    /// the hand and reconnects the spring.
    /// </summary>
    public void DragBody(Transform pos, Rigidbody _rb){
            if(!springJoint){
				//Make a new GameObject
				GameObject go = new GameObject("Rigidbody dragger");
				//Make it a rigidbody
				Rigidbody body = go.AddComponent<Rigidbody>();
				//Make the rigidbody not use any gravitational acceleration
				body.isKinematic=true;				
				//Make a new SpringJoint
				springJoint = go.AddComponent<SpringJoint>();
			
			}
				
			//Set go.transform.position = pos
			springJoint.transform.position = pos.position;
		
			//Set the anchor of the Spring Joint
			if(attachToCenterOfMass){
			}
			//If not set it to zero
			else{
				springJoint.anchor =Vector3.zero;
			}
			
			//Give values
			springJoint.spring = spring;
			springJoint.damper = damper;
            // maxDistance uses the distance field, so the public maxDistance field is not applied
            // here.
            springJoint.maxDistance = distance;
            //Connect body and object being dragged
            springJoint.connectedBody = _rb;

            StartCoroutine(DragObject());
    }

    /// <summary>
    /// Raises the dragged body's drag so it follows the spring smoothly.
    /// </summary>
    IEnumerator DragObject()
    {
        float oldDrag = springJoint.connectedBody.drag;
        float oldAngularDrag = springJoint.connectedBody.angularDrag;
        springJoint.connectedBody.drag = drag;
        springJoint.connectedBody.angularDrag = angularDrag;
        yield return null;
    }

    /// <summary>
    /// The force goes only to the first rigidbody in the list.
    /// </summary>
    public void AddForce(Vector3 _vector)
    {
        rb[0].AddForce(_vector);
    }
}
