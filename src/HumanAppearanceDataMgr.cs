/*
 * Holds the sprite and colour pools for random human looks, plus the draw helpers HumanAppearance
 * calls while Random is seeded with a character's DNA. Each helper takes one or two values from
 * Unity's global Random, so the order of calls decides the outcome.
 */
using System.Collections.Generic;
using UnityEngine;
using Solvenex;

namespace Solvenex
{
    [System.Serializable]
    public class SkinColorSprite
    {
        public SkinColor color;
        public Sprite head;
        public Sprite body;
        public Sprite hand;
    }

    [System.Serializable]
    public class NpcHelmet
    {
        public Sprite helmet;
        public Color helmet_color;
        public Sprite hair;
    }

    [System.Serializable]
    public class NpcCloth
    {
        public Sprite cloth;
        public Color cloth_color;
    }
    public class HumanAppearanceDataMgr : MonoBehaviour
    {

        public List<Color> hair_color; // 发色

        /// <summary>
        /// A percent chance from 0 to 100: Random.Range(0, 100) yields 0 to 99, so 50 passes half
        /// the draws, 0 never passes and 100 always does.
        /// </summary>
        public int man_FaceFeature_prob = 50;       // 面部特征概率
        public int woman_FaceFeature_prob = 50;     // 面部特征概率

        public List<Sprite> man_haircuts;       // 男人发型
        public List<Sprite> man_eyes;           // 男人眼睛
        public List<Sprite> man_faceFeature;    // 男人面部特征
        public List<SkinColorSprite> man_skin_sprites;  // 男人身体肤色

        public List<Sprite> woman_haircuts;     // 女人发型
        public List<Sprite> woman_eyes;         // 女人眼睛
        public List<Sprite> woman_faceFeature;  // 女人面部特征
        public List<SkinColorSprite> woman_skin_sprites;  // 女人身体肤色

        public List<NpcHelmet> npc_helmets;     // npc用的头盔，有随机颜色
        public List<NpcCloth> npc_clothes;      // npc用的衣服，有随机颜色
        /// <summary>
        /// Integer Random.Range excludes the upper bound, so the index is always in range; with an
        /// empty list it is 0 and the lookup throws.
        /// </summary>
        public Sprite getRandomSprite(List<Sprite> appearance)
        {
            int index = Random.Range(0, appearance.Count);
            Sprite sprite = appearance[index];
            return sprite;
        }

        public bool isManHasFaceFeature()
        {
            int result = Random.Range(0, 100);
            if (result < man_FaceFeature_prob)
                return true;
            return false;
        }

        public bool isWomanHasFaceFeature()
        {
            int result = Random.Range(0, 100);
            if (result < woman_FaceFeature_prob)
                return true;
            return false;
        }


        /// <summary>
        /// Returns the first entry whose colour matches, or null when the chosen list has none; any
        /// sex other than MALE uses the women's list.
        /// </summary>
        public SkinColorSprite getSkinSpriteBySkinColor(Sex sex, SkinColor skin)
        {
            List<SkinColorSprite> result = null;
            if (sex == Sex.MALE)
            {
                result = man_skin_sprites;
            }
            else
            {
                result = woman_skin_sprites;
            }

            foreach (SkinColorSprite item in result)
            {
                if (item.color == skin)
                {
                    return item;
                }
            }

            return null;
        }

        // 出现不同肤色的几率
        // 黄色40，白色30，棕色30
        public SkinColor getRandomSkinColor()
        {
            int yellow_prop = 40;
            int white_prop = 30;
            int brown_prop = 30;
            // A draw of 0–39 gives Yellow, 40–69 White and 70–99 Brown; for example, 55 is White.
            int curResult = Random.Range(0, 100);
            if (curResult < yellow_prop)
                return SkinColor.Yellow;
            if (curResult < yellow_prop + white_prop)
                return SkinColor.White;
            if (curResult < yellow_prop + white_prop + brown_prop)
                return SkinColor.Brown;

            return SkinColor.Yellow;

        }

        // 随机出来的人男女比例3:1
        public Sex getRandomSex()
        {
            // Draws 0–74 give MALE and 75–99 give FEMALE.
            int man_prop = 75;
            int result = Random.Range(0, 100);
            if (result < man_prop)
                return Sex.MALE;
            return Sex.FEMALE;
        }

        public Color getRandomHairColor()
        {
            int index = Random.Range(0, hair_color.Count);
            return hair_color[index];
        }

        // 随机获取头盔
        public NpcHelmet getRandomNpcHelmet()
        {
            // Half the draws return null, meaning no helmet; otherwise a second draw picks the
            // entry.
            int prob = 50;
            int result = Random.Range(0, 100);
            if (result < prob)
            {
                int index = Random.Range(0, npc_helmets.Count);
                return npc_helmets[index];
            }

            return null;
        }

        // 获取随机衣服
        public NpcCloth GetRandomNpcCloth()
        {
            // Unlike the helmet, a miss falls back to the first cloth instead of null. With 4
            // cloths, the first is chosen 50% + 12.5% = 62.5% of the time.
            int prob = 50;
            int result = Random.Range(0, 100);
            if (result < prob)
            {
                int index = Random.Range(0, npc_clothes.Count);
                return npc_clothes[index];
            }
            else
            {
                return npc_clothes[0];
            }
        }

    }

}
