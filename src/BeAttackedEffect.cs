/*
 * A hit flash. Show restores the scale and colour recorded in Start and turns the object on,
 * Update enlarges it each frame and fades it near the end, and it switches itself off once large
 * enough.
 */
using UnityEngine;

public class BeAttackedEffect : MonoBehaviour {

    private Vector3 old_sacle;
    private Color old_color;
    private SpriteRenderer spriteRender;
    private bool m_isShow = false;
	// Use this for initialization
	void Start () {
        old_sacle = transform.localScale;
        spriteRender = gameObject.GetComponent<SpriteRenderer>();
        old_color = spriteRender.color;
        gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        if (m_isShow)
        {
            // With a starting x scale of 1.0, this grows by 0.05 per frame, loses 0.1 alpha per
            // frame from about 1.1, and hides after passing 1.2, roughly four or five frames in
            // all.
            transform.localScale += new Vector3(0.05f, 0.05f, 0);
            if(transform.localScale.x > 1.2f)
            {
                Hide();
            }
            if(transform.localScale.x >= 1.1f)
            {
                spriteRender.color = new Color(spriteRender.color.r, spriteRender.color.g, spriteRender.color.b, spriteRender.color.a - 0.1f);
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        m_isShow = true;
        transform.localScale = old_sacle;
        spriteRender.color = old_color;
    }

    private void Hide()
    {
        gameObject.SetActive(false);
        m_isShow = false;
    }
}
