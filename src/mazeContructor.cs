/*
 * Builds a random 16 by 16 grid of block copies at start. About 60% are turned 90 degrees about Y,
 * about 30% are destroyed, and the rest stay unrotated.
 */
using UnityEngine;

public class mazeContructor : MonoBehaviour
{
    public GameObject block;

    int width = 16, length = 16;

    void Start()
    {
        CreateMaze();
    }

    void CreateMaze()
    {
        for (int i = 0; i < length; i++)
            for (int j = 0; j < width; j++)
            {
                // Spacing is 4 units, centred on the origin: i = 0 gives x = -32 and i = 15 gives
                // x = 28.
                GameObject cube = Instantiate(block,
                            new Vector3(4 * (i - (length / 2)), 0, 4 * (j - (width / 2))),
                            Quaternion.identity);

                float a = Random.value;
                if (a < 0.6f)
                    cube.transform.rotation = Quaternion.Euler(0, 90, 0);
                else if (a < 0.9f)
                    Destroy(cube.gameObject);
            }
    }
}
