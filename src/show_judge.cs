/*
 * Shows the rating for the latest hit: each frame, judge_name picks which rating objects are
 * active after all are hidden, and values outside 1 to 7 leave the display as it was.
 */
using UnityEngine;

public class show_judge : MonoBehaviour
{
    public GameObject miss;
    public GameObject bad;
    public GameObject fast;
    public GameObject slow;
    public GameObject great;
    public GameObject brilliant;
    public GameObject perfect;
    judge judge;
    /// <summary>
    /// 1 perfect, 2 brilliant, 3 great, 4 fast, 5 slow, 6 bad, 7 miss; the value stays, so its
    /// rating stays shown until changed.
    /// </summary>
    public int judge_name;
    // Start is called before the first frame update
    void Start()
    {
        // Hides every rating so none shows before the first hit.
        perfect.SetActive(false);
        brilliant.SetActive(false);
        great.SetActive(false);
        slow.SetActive(false);
        fast.SetActive(false);
        bad.SetActive(false);
        miss.SetActive(false);
    }

    void Reset()
    {
        perfect.SetActive(false);
        brilliant.SetActive(false);
        great.SetActive(false);
        slow.SetActive(false);
        fast.SetActive(false);
        bad.SetActive(false);
        miss.SetActive(false);
    }

    // Update is called once per frame

    void Update()
    {
        if (judge_name == 1)
        {
            Reset();
            // Code 1 is the only one that shows two objects, perfect together with brilliant.
            perfect.SetActive(true);
            brilliant.SetActive(true);
        }
        else if (judge_name == 2)
        {
            Reset();
            brilliant.SetActive(true);
        }
        else if (judge_name == 3)
        {
            Reset();
            great.SetActive(true);
        }
        else if (judge_name == 4)
        {
            Reset();
            fast.SetActive(true);
        }
        else if (judge_name == 5)
        {
            Reset();
            slow.SetActive(true);
        }
        else if (judge_name == 6)
        {
            Reset();
            bad.SetActive(true);
        }
        else if (judge_name == 7)
        {
            Reset();
            miss.SetActive(true);
        }
    }





}
