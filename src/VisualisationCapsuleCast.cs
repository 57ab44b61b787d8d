/*
 * Draws a capsule cast as a single cube without a collider. Set turns a centre and a radius into
 * two points, one radius above and one radius below. RenderVolume sizes and places a box that
 * covers those points plus the cast distance. The static list holds the cubes drawn so far, and
 * each render destroys all of them first, so only one volume stays visible across all instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisualisationCapsuleCast : MonoBehaviour {
    public static List<GameObject> list = new List<GameObject>();
    private Transform shape;

    public void Set(Vector3 target, float radius, Vector3 dir, float distance, Material mat)
    {
        Vector3 p1 = target;
        Vector3 p2 = p1;
        float r = radius;
        p2.y += r;
        p1.y -= r;

        RenderVolume(p1, p2, radius, dir, distance, mat);
    }

    public void RenderVolume(Vector3 p1, Vector3 p2, float radius, Vector3 dir, float distance, Material mat)
    {
        for (int i = 0; i < list.Count; i++) Destroy(list[i]);
        list.Clear();
        this.shape = null;

        if (!this.shape)
        {
            this.shape = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
            Destroy(this.shape.GetComponent<Collider>());
            this.shape.GetComponent<Renderer>().material = mat;
        }

        Vector3 scale;
        // Box size: the width is 2r, the height is the gap between the points plus 2r, and the
        // depth is the distance plus 2r. For example, radius 0.5, points 1 apart and distance 3
        // give a box of 1 by 2 by 4.
        float diameter = 2 * radius;
        scale.x = diameter;
        scale.y = Vector3.Distance(p2, p1) + diameter;
        scale.z = distance + diameter;

        this.shape.localScale = scale;
        // The centre lies halfway along the sweep, with the box's forward axis along dir and its
        // up axis along p2 - p1.
        this.shape.position = (p1 + p2 + dir.normalized * distance) / 2;
        this.shape.rotation = Quaternion.LookRotation(dir, p2 - p1);
        shape.GetComponent<Renderer>().enabled = true;
        list.Add(this.shape.gameObject);
    }

    void HideVolume()
    {
        if (this.shape)
        {
            shape.GetComponent<Renderer>().enabled = false;
        }
    }
}
