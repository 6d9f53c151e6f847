/*
 * Scatters child rigidbodies like an explosion when execute is ticked. It picks random children,
 * turns on their gravity and collision, flings them upward and starts their DestroyObjectScale
 * countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplosionEffect : MonoBehaviour {

    public bool execute;
    public int numberOfParticles, Force;

    private List<GameObject> children;

	// Use this for initialization
	void Start () {
        children = new List<GameObject>();
        foreach (Transform child in transform)
        {
            children.Add(child.gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (execute)
        {
            // Cleared first, so one tick fires exactly one burst.
            execute = false;
            for (int i = 0; i < numberOfParticles; i++)
            {
                // Once every child has been launched, further iterations do nothing, so a
                // numberOfParticles above the child count launches them all.
                if (children.Count > 0)
                {
                    GameObject child = children[Random.Range(0, children.Count)];
                    child.GetComponent<Rigidbody>().useGravity = true;
                    child.GetComponent<Collider>().enabled = true;
                    Vector3 dir = Random.insideUnitSphere * Force;
                    // Flips downward directions so each piece flies up or sideways; speed is at
                    // most Force, because Force scales a point inside the unit sphere.
                    if (dir.y < 0)
                    {
                        dir = new Vector3(dir.x, -dir.y, dir.z);
                    }
                    child.GetComponent<Rigidbody>().velocity = dir;
                    child.transform.parent = transform.parent;
                    // Removing the piece keeps it from being picked twice, here or in a later
                    // burst.
                    children.Remove(child);

                    child.GetComponent<DestroyObjectScale>().enabled = true;
                }
            }
        }
	}
}
