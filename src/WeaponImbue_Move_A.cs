/*
 * Moves this object's local position along the segment from start_pos to end_pos. In BackToStart
 * it ping-pongs with easing. In RandomFromStartToEnd it jumps to a random point on the segment
 * whenever the interval set by speed has passed.
 */
using UnityEngine;

namespace Solvenex
{
public class WeaponImbue_Move_A : MonoBehaviour {


    public Vector3 start_pos;
    public Vector3 end_pos;

    public LoopMode loop_mode;

    public enum LoopMode 
    { 
        BackToStart,
        RandomFromStartToEnd
    }

    public float speed;
    /// <summary>
    /// Either the 0 to 1 position along the segment or, in random mode, the elapsed-time
    /// accumulator.
    /// </summary>
    float normalized;
    bool flag;

	void Start () {
	
	}
	

	void Update () {
        if (loop_mode == LoopMode.BackToStart)
        {
            if (flag)
            {
                // The step is scaled by sin(normalized·π)·0.7 + 0.3, giving 0.3× speed at the ends
                // and 1.0× at the midpoint, which slows the motion near both ends.
                normalized += Time.deltaTime * speed * (Mathf.Sin(normalized * Mathf.PI) * 0.7f + 0.3f);
            }
            else
            {
                normalized -= Time.deltaTime * speed * (Mathf.Sin(normalized * Mathf.PI) * 0.7f + 0.3f);
            }
            // flag starts false, so on the first frame normalized steps slightly below 0 before it
            // turns around.
            if (normalized >= 1)
            {
                flag = false;
            }
            if (normalized <= 0)
            {
                flag = true;
            }
            Vector3 v = start_pos + (end_pos - start_pos) * normalized;
            transform.localPosition = v;
        }
        else if (loop_mode == LoopMode.RandomFromStartToEnd)
        {
            normalized += Time.deltaTime;
            // Here speed is an interval in seconds: with 0.5, the object jumps to a new random
            // spot about twice a second.
            if (normalized > speed)
            { 
                normalized = 0;
                Vector3 v = start_pos + (end_pos - start_pos) * Random.Range(0f, 1f);
                transform.localPosition = v;
            }
        }
    }
}
}
