/*
 * Gives the body its own copy of a material, with a texture picked by a saved index, then raises
 * the copy's _Threshold shader value over time.
 */
using UnityEngine;

public class AnnihilatorBody : MonoBehaviour
{
    [SerializeField] private Material annihilatorMaterial;
    [SerializeField] private Renderer mesh;

    void Start()
    {
        Material mat = Instantiate(annihilatorMaterial);
        string uri = string.Empty;
        string str = string.Empty;
        if (GetComponent<EnemyController>()._typeEnemy == UIEnemy.Type.Enemy)
        {
            uri = "Textures/Enemy/";
            str = "Enemy_texture_";
        }
        else
        {
            uri = "Textures/EnemyBig/";
            str = "EnemyBig_texture_";
        }
        // The save key is a prefix plus this object's id, such as Enemy_texture_ plus the id; a
        // stored 3 loads Textures/Enemy/3.
        Texture texRes = (Texture)Resources.Load(uri+
                                                 BaseSaveSystem.BaseSave.GetInt(str + GetComponent<BaseSaveSystem.ObjBase>().id,false),typeof(Texture));
        mat.SetTexture("_MainTex",texRes);
        mesh.material = mat;
    }

    void Update()
    {
        // Each frame adds Time.deltaTime, so the value rises by about 1 per second at any frame
        // rate.
        mesh.material.SetFloat("_Threshold",mesh.material.GetFloat("_Threshold")+Time.deltaTime*1);
    }
}
