using UnityEngine;

public class bad : MonoBehaviour
{
    void OnTriggerStay2D(Collider2D collision)
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            Debug.Log("bad");
            Destroy(gameObject);
        }
    }
}
