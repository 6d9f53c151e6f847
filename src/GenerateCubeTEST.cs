/*
 * Fills this object with a 10 by 10 by 10 grid of copies of the cube prefab at startup.
 */
using UnityEngine;

public class GenerateCubeTEST : MonoBehaviour {

    public GameObject cubePrefab;

	// Use this for initialization
	void Start () {
	    for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                for (int k = 0; k < 10; k++)
                {
                    GameObject cube = (GameObject)Instantiate(cubePrefab, Vector3.zero, Quaternion.identity);
                    cube.transform.parent = transform;
                    // Spacing is 0.1 per index, so the 1000 cubes cover local coordinates 0 to 0.9
                    // on each axis.
                    cube.transform.localPosition = new Vector3(0.1f * i, 0.1f * j, 0.1f * k);
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
