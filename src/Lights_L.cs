using UnityEngine;

public class Lights_L : MonoBehaviour
{
    private Renderer rend;

    [SerializeField]
    private float Speed = 3f;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.L))
        {
            colorChange();
        }

        if (!Input.GetKey(KeyCode.L))
        {
            GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, Speed * Time.deltaTime * 2);
        }

    }

    void colorChange()
    {
        GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 1);
    }
}
