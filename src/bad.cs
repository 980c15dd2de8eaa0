/*
 * Latches an F press in Update and hands it to the next physics step, so a trigger that overlaps
 * during that step logs "bad" and destroys this object. The latch is cleared every step, so one
 * press counts for one step only.
 */
using UnityEngine;

public class bad : MonoBehaviour
{
    // F は Update で拾い、次の物理ステップで判定する
    bool keyDown;
    bool keyDownInStep;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            keyDown = true;
        }
    }

    void FixedUpdate()
    {
        keyDownInStep = keyDown;
        keyDown = false;
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (keyDownInStep)
        {
            Debug.Log("bad");
            Destroy(gameObject);
        }
    }
}
