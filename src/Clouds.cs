/*
 * Scrolls the cloud group left at 0.5 units per second and moves any of its fifteen children that
 * pass x = -30 back to x = 30.
 */
using UnityEngine;
using UnityEngine.UI;

public class Clouds : MonoBehaviour {
    
	void Start () {
        for (int i = 0; i < 15; i++)
            ChildTransforms[i] = transform.GetChild(i);
    }
    Transform[] ChildTransforms = new Transform[15];
    void Update () {

        transform.position += new Vector3(-1, 0, 0) * 0.5f * Time.deltaTime;
        for (int i = 0; i < 15; i++)
            if (ChildTransforms[i].position.x < -30f)
                ChildTransforms[i].position = new Vector3(30f, ChildTransforms[i].position.y, ChildTransforms[i].position.z);
    }
}
