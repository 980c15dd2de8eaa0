using UnityEngine;

public class Note_ms : MonoBehaviour
{
    public int ms;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    private void FixedUpdate()
    {
        ms += 10;

        if(ms % 1000 == 0)
        {
            Debug.Log((ms / 1000).ToString() + "秒");
        }
    }
}
