/*
 * Shows a floating heal or damage number over a target. Init places the parent object at target
 * plus offset, picks an animation clip from the sign, critical flag, debuff type and direction,
 * and sets the text. Update keeps the parent following the target. DestroySelf parks it at far_pos
 * and flags it reusable, which is how DamageValueMgr knows it can hand the object out again.
 */
using UnityEngine;
using Solvenex;

public class DamageValue : MonoBehaviour {

    private UIMgr uiMgr;
    private Vector3 offset_pos;

    TextMesh textMesh;
    [System.NonSerialized]
    public Transform target;
    Vector3 far_pos = new Vector3(10000, 10000, 0);
    string value_str = string.Empty;
    [System.NonSerialized]
    public bool isCanReuse = true;

    void Awake()
    {
        textMesh = GetComponentInChildren<TextMesh>();
    }
	// Update is called once per frame
	void Update ()
    {
        if (null != target)
        {
            // Moves the parent, not this transform, keeping the offset given in Init.
            transform.parent.position = target.position + offset_pos;
        }
    }
    
    public void Init(int damage, Transform target, DamageValueInfo damageValueInfo)
    {
        this.target = target;
        Vector3 pos = target.position + damageValueInfo.offset;
        offset_pos = damageValueInfo.offset;
        transform.parent.position = pos;
        Animator anim = GetComponent<Animator>();
        // Positive values play an "add" clip and show "+"; for example 40 shows "+40". Zero or
        // negative values take the damage branch.
        if (damage > 0)
        {
            if (damageValueInfo.dir > 0)
            {
                anim.Play("display_add_right",0,0);
            }
            else
            {
                anim.Play("display_add_left",0,0);
            }
            value_str = "+" + damage.ToString();
        }
        else
        {
            if (damageValueInfo.debuffType == Debuff.DebuffType.None)
            {
                // Temporarily reseeds with frameCount plus the old seed to pick r as 0 or 1, since
                // the integer Range excludes 2. The previous seed value is then set back.
                int seed = Random.seed;
                Random.seed = Time.frameCount + seed;
                int r = Random.Range(0, 2);
                Random.seed = seed;
                // Critical hits use their own clip and ignore r.
                if (damageValueInfo.isCritial)
                {
                    if (damageValueInfo.dir > 0)
                    {
                        anim.Play("display_critical_right", 0, 0);
                    }
                    else
                    {
                        anim.Play("display_critical_left", 0, 0);
                    }
                }
                else
                {
                    if (damageValueInfo.dir > 0)
                    {
                        anim.Play("display_right_" + r, 0, 0);
                    }
                    else
                    {
                        anim.Play("display_left_" + r, 0, 0);
                    }
                }
            }
            else
            {
                // Debuff hits build the clip name from the debuff and side, e.g. display_ice_left.
                // Debuff types not listed play no clip.
                string str = damageValueInfo.dir > 0 ? "right" : "left";
                switch (damageValueInfo.debuffType)
                {
                    case Debuff.DebuffType.Burned:
                        anim.Play("display_fire_" + str, 0, 0);
                        break;
                    case Debuff.DebuffType.Electrical:
                        anim.Play("display_lightning_" + str, 0, 0);
                        break;
                    case Debuff.DebuffType.Freezing:
                        anim.Play("display_ice_" + str, 0, 0);
                        break;
                    case Debuff.DebuffType.Poisoned:
                        anim.Play("display_poison_" + str, 0, 0);
                        break;
                }
            }
            // Negated for display: -120 shows "120".
            value_str = (-damage).ToString();
        }
        
        textMesh.fontStyle = FontStyle.Normal;
        textMesh.text = value_str;
    }
    public void DestroySelf()
    {
        // The object stays active; it is only moved to far_pos and flagged reusable.
        target = null;
        this.transform.parent.gameObject.transform.localPosition = far_pos;
        isCanReuse = true;
    }

    public class DamageValueInfo
    {
        public Vector3 offset;
        /// <summary>
        /// dir greater than 0 selects the right-hand clips; anything else selects the left-hand
        /// clips.
        /// </summary>
        public int dir;
        public bool isCritial;
        public Debuff.DebuffType debuffType = Debuff.DebuffType.None;
    }
}
