/*
 * Represents one note. Initialize places it in its lane column, at a height proportional to its
 * hit time. Each frame, Update compares that time with the running millisecond counter in Note_ms
 * to grade a key press. Grade codes 1–7 go both to judge_name and to the shared show_judge, and
 * the object deactivates after a grade. Start needs objects named "judge_show" and "Notes".
 */
using UnityEngine;

public class judge : MonoBehaviour
{
    public int judge_name;
    Note_ms Note_ms;
    Notes Notes;
    private show_judge showJudge;

    public int judge_ms;
    public KeyCode judgekey;

    public void Initialize(int judgeMs, KeyCode judgeKey)
    {
        judge_ms = judgeMs;
        judgekey = judgeKey;

        // 必要なら位置を調整
        Transform judge = GetComponent<Transform>();

        // The height is the distance covered in judge_ms at this speed: 2000 ms at speed 5 gives y
        // = 10.
        int note_speed = GameObject.Find("Notes").GetComponent<Notes>().NoteSpeed;

        Vector2 judgepos = judge.position;

        if (judgekey == KeyCode.S)
            judgepos.x = -3;
        else if (judgekey == KeyCode.D)
            judgepos.x = -2;
        else if (judgekey == KeyCode.F)
            judgepos.x = -1;
        else if (judgekey == KeyCode.J)
            judgepos.x = 0;
        else if (judgekey == KeyCode.K)
            judgepos.x = 1;
        else if (judgekey == KeyCode.L)
            judgepos.x = 2;
        else
        {
            judgepos.x = 3;
            // Any other key goes to the rightmost column and is replaced with KeypadEnter.
            judgekey = KeyCode.KeypadEnter;
        }

        judgepos.y = judge_ms / 1000f * note_speed;

        judge.position = judgepos;
    }


    // Start is called before the first frame update
    void Start()
    {
        GameObject judge_show = GameObject.Find("judge_show");
        showJudge = judge_show.GetComponent<show_judge>();

        Note_ms = GameObject.Find("Notes").GetComponent<Note_ms>();
    }

    private void Update()
    {

        int judgep = 30;
        int judgek = 60;
        int judgeb = 100;
        int judgef = 120;
        int judgem = 150;

        // Positive means early and negative means late: judge_ms 1500 with the counter at 1540
        // gives -40.
        int ms = (judge_ms - Note_ms.ms);

        // Runs every frame regardless of input, so a note left 300 ms or more past its time is
        // marked Miss.
        if (ms <= -300)
        {
            Debug.Log("Miss");

            judge_name = 7;
            showJudge.judge_name = 7;

            gameObject.SetActive(false);
        }

        if (Input.GetKeyDown(judgekey))
        {

            // Bands are tested from narrowest to widest, so -40 falls in Brilliant (within 60).
            if (ms >= -judgep && ms <= judgep)
            {
                Debug.Log("Perfect!!!");

                judge_name = 1;
                showJudge.judge_name = 1;

                gameObject.SetActive(false);
            }
            else if (ms >= -judgek && ms <= judgek)
            {
                Debug.Log("Brilliant!!");

                judge_name = 2;
                showJudge.judge_name = 2;

                gameObject.SetActive(false);
            }
            else if (ms >= -judgeb && ms <= judgeb)
            {
                Debug.Log("Great!");

                judge_name = 3;
                showJudge.judge_name = 3;

                gameObject.SetActive(false);
            }
            else if (ms > 0 && ms <= judgef)
            {
                Debug.Log("Fast");

                judge_name = 4;
                showJudge.judge_name = 4;

                gameObject.SetActive(false);

            }
            else if (ms < 0  && ms >= -judgef)
            {
                Debug.Log("Slow");

                judge_name = 5;
                showJudge.judge_name = 5;

                gameObject.SetActive(false);
            }
            else if (ms >= -judgem && ms <= judgem)
            {
                Debug.Log("Bad");
                
                judge_name = 6;
                showJudge.judge_name = 6;

                gameObject.SetActive(false);
            }
            else if (ms <= -(judgem + 1) && judge_ms <= Note_ms.ms)
            {
                Debug.Log("Miss");

                judge_name = 7;
                showJudge.judge_name = 7;

                gameObject.SetActive(false);
            }
        }

    }
}
