/*
 * Drives one genius cell through three looks. SetUnActived shows a question mark with no level
 * text or lines. SetVisible shows a dimmed icon with a level count, for a genius at level 0.
 * SetActived shows a full-colour icon with its connector lines and either a level count or a
 * yellow max. SetGeniusAndActived binds a Genius and picks between the last two by its level. When
 * no genius has ever been bound, the text getters return question marks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solvenex
{
    public class GeniusUnitUI : MonoBehaviour
    {
        public Image line;
        public Image line_1;
        public Image icon;
        public Image bg;

        public Sprite icon_sprite;
        public Text level_text;
        private Genius genius;

        public Sprite question_sprite;

        /// <summary>
        /// Cached from Genius.IsCanLevelUp when a genius is bound or levelled. SetUnActived clears
        /// it, so a reset cell refuses LevelUp until it is bound again.
        /// </summary>
        private bool isCanLevelUp;

        void Start()
        {
        }

        /// <summary>
        /// genius is not cleared here, so after a reset the text getters still report the last
        /// bound genius.
        /// </summary>
        public void SetUnActived()
        {
            isCanLevelUp = false;
            icon.sprite = question_sprite;
            icon.SetNativeSize();
            icon.color = Color.white;
            bg.color = Color.white;
            level_text.enabled = false;
            line.enabled = false;
            // line_1 is optional; a cell without a second connector leaves it unassigned.
            if (line_1 != null)
            {
                line_1.enabled = false;
            }
        }

        public void SetGeniusAndActived(Genius g)
        {
            genius = g;
            isCanLevelUp = genius.IsCanLevelUp();
            if (genius.Level == 0)
            {
                SetVisible();
            }
            else
            {
                SetActived();
            }
        }

        public void SetVisible()
        {
            icon.sprite = icon_sprite;
            icon.SetNativeSize();
            // Dark translucent icon on a grey background, with the count reading, for example, 0/3
            // when max_level is 3.
            icon.color = new Color(0x22 / 255.0f, 0x22 / 255.0f, 0x22 / 255.0f, 0.615f);
            bg.color = new Color(0x89 / 255.0f, 0x89 / 255.0f , 0x89 / 255.0f);
            level_text.enabled = true;
            line.enabled = false;
            if (line_1 != null)
            {
                line_1.enabled = false;
            }
            level_text.text = genius.Level+"/"+genius.max_level;
        }

        public void SetActived()
        {
            icon.sprite = icon_sprite;
            icon.SetNativeSize();
            icon.color = Color.white;
            bg.color = Color.white;
            level_text.enabled = true;
            line.enabled = true;
            if (line_1 != null)
            {
                line_1.enabled = true;
            }
            // Below the cap the text reads, for example, 2/5 in white. At the cap it turns yellow
            // and reads max.
            if (genius.Level < genius.max_level)
            {
                level_text.color = Color.white;
                level_text.text = genius.Level + "/" + genius.max_level;
            }
            else
            {
                level_text.color = Color.yellow;
                level_text.text = "max";
            }
        }

        /// <summary>
        /// Checks the cached flag and then the genius itself, since its state can change after
        /// binding. On success the flag is read again, so later presses follow the new state, and
        /// the cell redraws as activated. Returns true only when a level was gained.
        /// </summary>
        public bool LevelUp()
        {
            if (!isCanLevelUp)
            {
                return false;
            }
            if (genius.IsCanLevelUp())
            {
                genius.LevelUp();
                isCanLevelUp = genius.IsCanLevelUp();
                SetActived();
                return true;
            }
            return false;
        }
        public void BeSelected(bool isSelected)
        {
            if (isSelected)
            {
                // Selection enlarges icon, background and level text by 1.2 in x and y;
                // deselection restores unit scale.
                icon.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                bg.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                level_text.transform.localScale = new Vector3(1.2f, 1.2f, 1);
            }
            else
            {
                icon.transform.localScale = Vector3.one;
                bg.transform.localScale = Vector3.one;
                level_text.transform.localScale = Vector3.one;
            }
        }
        public string GetIntro()
        {
            if (null == genius)
            {
                return "????";
            }
            return genius.Intro;
        }
        public string GetName()
        {
            if (null != genius)
            {
                return genius.Name;
            }
            return "????";
        }

        public string GetSoul()
        {
            if (null == genius)
            {
                return "????";
            }
            // A LevelUpSoul of −1 gives empty cost text; any other value is printed as the cost.
            if (genius.LevelUpSoul() == -1)
            {
                return string.Empty;
            }
            return genius.LevelUpSoul().ToString();
        }
    }
}
