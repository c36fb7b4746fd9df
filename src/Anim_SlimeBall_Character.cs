/*
 * Lobs a slime ball that arcs through its noumenon child's height while the root moves
 * horizontally in the facing direction. Hitting the ground or a wall stops the motion and starts
 * the "hit" or "fall" animation. EvtBornSlime then creates a network-spawned slime that takes the
 * thrower's owner as its master.
 */
using UnityEngine;

namespace Solvenex{
public class Anim_SlimeBall_Character : FlyingObj {
    public float startHeight;
    public GameObject slime_prefab;
    /// <summary>
    /// Upward speed of the arc; with gravity 20 it peaks after 0.5 s, 2.5 units above startHeight.
    /// </summary>
    private float y_speed = 10f;
    private bool isExplode = false;

    public Anim_SlimeBall_Character()
    {}

    override protected void Start () {
        base.Start ();

        Vector3 pos = noumenon.localPosition;
        pos.y= startHeight;
        noumenon.localPosition = pos;
    }
	
	// Update is called once per frame
	override protected void Update () {
        base.Update();

        // After the ground or a wall is reached, the ball stays where it stopped while its
        // animation plays.
        if (isExplode) return;

        y_speed += -20f * Time.deltaTime;
        Vector3 local_pos = noumenon.localPosition;
        local_pos.y += y_speed * Time.deltaTime;
        noumenon.localPosition = local_pos;

        Vector3 pos = transform.position;
        pos.x += speed * Time.deltaTime * m_ent.getDir();
        transform.position = pos;

        // Height is checked after the move, so a fast fall can end up a little below 0.3.
        if (local_pos.y <= 0.3f)
        {
            isExplode = true;
            animator.CrossFade("hit",0.1f);
        }
    }

    override protected void collideWall(DIR collide_dir)
    {
        base.collideWall(collide_dir);
        isExplode = true;
        animator.CrossFade("fall",0.1f);
    }

    void EvtBornSlime()
    {
        GameObject obj = Instantiate(slime_prefab) as GameObject;

        Vector3 pos = transform.position;
        // Raised 0.02 so the slime starts just above the ball's position.
        pos.y+=0.02f;
        obj.transform.position = pos;

        AI_CharacterSummon_Monster ai = obj.GetComponent<AI_CharacterSummon_Monster>();
        ai.master = owner.GetComponent<Creature>();
        obj.GetComponent<Entity>().changeDir( m_ent.getDir() );

        // The slime is registered with Unity's NetworkServer only after its master and direction
        // are set.
        UnityEngine.Networking.NetworkServer.Spawn(obj);
    }
}
}
