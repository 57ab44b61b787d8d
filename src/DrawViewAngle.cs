/*
 * Draws two line segments from this object's position to two marker objects placed by Set. Because
 * the markers are parented to this transform, the lines follow it when it moves or rotates.
 */
using UnityEngine;

public class DrawViewAngle : MonoBehaviour {

	[SerializeField] LineRenderer _lineLeft;
    [SerializeField] LineRenderer _lineRight;

    GameObject left;
    GameObject right;
    GameObject center;

    float lenght;


    public void Set(Vector3 start, Vector3 left, Vector3 right, float _lenght)
    {
        _lineLeft.positionCount = 2;
        this.left = new GameObject("Left");
        this.left.transform.position = left;
        this.left.transform.SetParent(transform);

        this.right = new GameObject("Right");
        this.right.transform.position = right;
        this.right.transform.SetParent(transform);
    }

    void Update()
    {
        _lineLeft.SetPosition(0, transform.position);
        // Until Set runs, the markers are null, so only the start point of each line is refreshed.
        if(left != null) _lineLeft.SetPosition(1, left.transform.position);
        _lineRight.SetPosition(0, transform.position);
        if(right != null) _lineRight.SetPosition(1, right.transform.position);
    }
}
