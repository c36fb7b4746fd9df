/*
 * Builds a character's random looks from one integer seed shared over the network. The server
 * picks DNA in Start and the SyncVar carries it to clients. On each peer, Update sees DNA leave -1
 * and calls setupAppearance, which seeds Unity's global Random with DNA and draws sex, skin, hair,
 * eyes, face feature and clothes from HumanAppearanceDataMgr, so peers with the same settings get
 * the same look. CallCmdChangeAppearance lets a client ask the server for a new DNA, which
 * rebuilds the look. changeArmor, changeWeapon and the show/hide methods swap sprites and weapon
 * objects on the child transforms found in Awake.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Solvenex
{
    // 不同性别有不同的外观，饰件也不同
    public enum Sex
    {
        MALE,
        FEMALE
    }

    // 皮肤颜色
    public enum SkinColor
    {
        Yellow,
        White,
        Brown
    }	

    public class HumanAppearance : NetworkBehaviour
    {

        public Sex sex; // 性别
        public SkinColor skinColor; // 皮肤颜色（不是饰件颜色）
        public Color hair_color;    // 头发颜色（不是饰件颜色）
        /// <summary>
        /// Unlike the other random flags this defaults to false, so the prefab's clothes are kept
        /// unless it is ticked.
        /// </summary>
        public bool isClothesRandom; // 衣服是否随即


        /// <summary>
        /// -1 means no seed yet, and Update waits for any other value. NonSerialized keeps Unity
        /// from saving it, so every instance starts at -1. Server code should write it through
        /// NetworkDNA so the change is marked for sending.
        /// </summary>
        [System.NonSerialized]
        [SyncVar]
        public int DNA = -1;
        /// <summary>
        /// These flags decide which draws setupAppearance makes, and each draw advances the seeded
        /// sequence, so peers must share the same flags to end up with the same look.
        /// </summary>
        public bool isSexRandom = true;
        public bool random_eyes = true;
        public bool random_hair = true;
        public bool random_faceFeature = true;
        public bool isSkinColorRandom = true;  // 皮肤颜色（不是饰件颜色）
        public bool isHairColorRandom = true;   // 头发颜色（不是饰件颜色）


        protected Transform eyes;
        protected Transform faceFeature;
        protected Transform head;
        protected Transform body;
        protected Transform shoulder;
        protected Transform Lhand;
        protected Transform Rhand;
        protected Transform lWeapon;
        protected Transform rWeapon;
        protected Transform hair;
        protected Transform helmet;
        protected Transform clothes;
        protected Transform Lfoot;
        protected Transform Rfoot;

        protected DDSystem ddSystem;
        protected SkinColorSprite skinSprite;

        protected Sprite initialHairSprite;
        /// <summary>
        /// Makes Update call setupAppearance once per DNA value; it is cleared again when a new DNA
        /// arrives.
        /// </summary>
        private bool isSetupAppearance;

        /// <summary>
        /// Looks up body parts by path under "noumenon". A part missing from the prefab stays null;
        /// setupAppearance checks for this, but changeWeapon, changeArmor (apart from shoulder) and
        /// the hair methods use their parts without checks.
        /// </summary>
        protected virtual void Awake()
        {
            eyes = transform.FindChild("noumenon/body/head/eyes");
            faceFeature = transform.FindChild("noumenon/body/head/faceFeature");
            head = transform.FindChild("noumenon/body/head");
            body = transform.FindChild("noumenon/body");
            shoulder = transform.FindChild("noumenon/body/shoulderArmor");
            Lhand = transform.FindChild("noumenon/Lhand");
            Rhand = transform.FindChild("noumenon/Rhand/");
            lWeapon = transform.FindChild("noumenon/Lhand/Lweapon");
            rWeapon = transform.FindChild("noumenon/Rhand/Rweapon");
            hair = transform.FindChild("noumenon/body/head/hair");
            helmet = transform.FindChild("noumenon/body/head/helmet");
            clothes = transform.FindChild("noumenon/body/clothes");		
            Lfoot = transform.FindChild("noumenon/Lfoot");
            Rfoot = transform.FindChild("noumenon/Rfoot");	
        }

        // Use this for initialization
        protected virtual void Start()
        {
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();	
            // Only the server picks a seed; clients keep DNA at -1 until the synced value arrives,
            // so they draw nothing before then.
            if (isServer)
            {
                setupDNA();
            }
        }

        // Update is called once per frame
        protected virtual void Update()
        {
            if (isSetupAppearance == false && DNA != -1)
            {
                isSetupAppearance = true;
                setupAppearance();
            }
        }

        /// <summary>
        /// Stores the current global seed as DNA through NetworkDNA so it is queued for sync, then
        /// reseeds Random from a draw between 0 and that seed.
        /// </summary>
        [Server]
        protected virtual void setupDNA()
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("[Server] function 'System.Void Solvenex.HumanAppearance::setupDNA()' called on client");
                return;
            }
            NetworkDNA = Random.seed;
            Random.seed = Random.Range(0, Random.seed);
        }

        protected virtual void setupAppearance()
        {
            // Seeding with DNA makes every draw below repeatable. The draws run in a fixed order:
            // sex, skin, hair colour, eyes, hair, face feature, clothes. Reordering or adding a
            // draw therefore changes the look that each existing DNA produces. Random stays seeded
            // afterwards, so later callers continue this sequence.
            Random.seed = DNA;
            if (isSexRandom)
            {
                sex = ddSystem.humanAppearanceMgr.getRandomSex();
            }
            if (isSkinColorRandom)
            {
                skinColor = ddSystem.humanAppearanceMgr.getRandomSkinColor();
            }
            // The data manager needs an entry for this sex and skin colour; without one skinSprite
            // is null and the first skin sprite assignment below throws.
            skinSprite = ddSystem.humanAppearanceMgr.getSkinSpriteBySkinColor(sex, skinColor);
            if (isHairColorRandom)
            {
                hair_color =  ddSystem.humanAppearanceMgr.getRandomHairColor();
            }
            if (sex == Sex.MALE)
            {
                if (random_eyes && null != eyes) eyes.GetComponent<SpriteRenderer>().sprite = ddSystem.humanAppearanceMgr.getRandomSprite(ddSystem.humanAppearanceMgr.man_eyes);
                // When hair isn't randomised, the prefab's sprite is remembered instead, so
                // changeArmor always has a haircut to restore.
                if (random_hair && null != hair)
                {
                    initialHairSprite = ddSystem.humanAppearanceMgr.getRandomSprite(ddSystem.humanAppearanceMgr.man_haircuts);
                    hair.GetComponent<SpriteRenderer>().sprite = initialHairSprite;
                }
                else if(null != hair) initialHairSprite = hair.GetComponent<SpriteRenderer>().sprite;
                // The face feature is gated by the sex's probability first; a miss clears the
                // sprite rather than keeping the prefab's. A hit is tinted with hair_color, which
                // is the inspector value when hair colour isn't random.
                if (random_faceFeature && null != faceFeature)
                {
                    if (ddSystem.humanAppearanceMgr.isManHasFaceFeature())
                    {
                        faceFeature.GetComponent<SpriteRenderer>().sprite = ddSystem.humanAppearanceMgr.getRandomSprite(ddSystem.humanAppearanceMgr.man_faceFeature);
                        faceFeature.GetComponent<SpriteRenderer>().color = hair_color;
                    }
                    else faceFeature.GetComponent<SpriteRenderer>().sprite = null;
                }
            }
            else if(sex == Sex.FEMALE)
            {
                if (random_eyes && null != eyes) eyes.GetComponent<SpriteRenderer>().sprite = ddSystem.humanAppearanceMgr.getRandomSprite(ddSystem.humanAppearanceMgr.woman_eyes);
                if (random_hair && null != hair)
                {
                    initialHairSprite = ddSystem.humanAppearanceMgr.getRandomSprite(ddSystem.humanAppearanceMgr.woman_haircuts);
                    hair.GetComponent<SpriteRenderer>().sprite = initialHairSprite;
                }
                else if(null != hair) initialHairSprite = hair.GetComponent<SpriteRenderer>().sprite;
                if(random_faceFeature && null != faceFeature)
                {
                    if (ddSystem.humanAppearanceMgr.isWomanHasFaceFeature())
                    {
                        faceFeature.GetComponent<SpriteRenderer>().sprite = ddSystem.humanAppearanceMgr.getRandomSprite(ddSystem.humanAppearanceMgr.woman_faceFeature);
                        faceFeature.GetComponent<SpriteRenderer>().color = hair_color;
                    }
                    else faceFeature.GetComponent<SpriteRenderer>().sprite = null;
                }
            }
            if (null != head) head.GetComponent<SpriteRenderer>().sprite = skinSprite.head;
            if (null != body) body.GetComponent<SpriteRenderer>().sprite = skinSprite.body;
            if (null != Lhand) Lhand.GetComponent<SpriteRenderer>().sprite = skinSprite.hand;
            if (null != Rhand) Rhand.GetComponent<SpriteRenderer>().sprite = skinSprite.hand;
            // Hair is tinted only when its colour was randomised; otherwise it keeps the prefab's
            // colour, even though the face feature may already carry hair_color.
            if (isHairColorRandom)
            {
                if (null != hair) hair.GetComponent<SpriteRenderer>().color = hair_color;
            }
            // GetRandomNpcCloth picks a random entry half the time and the first entry otherwise,
            // so the first cloth is the most common.
            if (isClothesRandom && null != clothes)
            {
                NpcCloth cloth = ddSystem.humanAppearanceMgr.GetRandomNpcCloth();
                clothes.GetComponent<SpriteRenderer>().sprite = cloth.cloth;
                clothes.GetComponent<SpriteRenderer>().color = cloth.cloth_color;
            }
        }

        /// <summary>
        /// Swaps held weapons. The loops destroy children of the two weapon mounts while sparing
        /// the Leffect/Reffect effect objects. The main-hand prefab is then instantiated under the
        /// right-hand mount and the off-hand one under the left; a null prefab adds nothing to that
        /// hand. A HeroBase on the same object, if present, receives each new WeaponImbue.
        /// </summary>
        public void changeWeapon(GameObject main_hand_prefab, GameObject off_hand_prefab)
        {
            // 改变武器前销毁原来的武器。
            for (int i = 0; i < lWeapon.childCount; i++)
            {
                var child = lWeapon.GetChild(i);
                if (!child.name.Equals("Leffect"))
                {
                    GameObject.DestroyImmediate(child.gameObject);
                }
            }

            for (int i = 0; i < rWeapon.childCount; i++)
            {
                var child = rWeapon.GetChild(i);
                if (!child.name.Equals("Reffect"))
                {
                    GameObject.DestroyImmediate(child.gameObject);
                }
            }
            if (null != main_hand_prefab)
            {
                GameObject tempObj = Instantiate(main_hand_prefab) as GameObject;
                // Instantiate appends "(Clone)" to the name; stripping it keeps the weapon named
                // like its prefab.
                tempObj.transform.name = tempObj.transform.name.Replace("(Clone)", string.Empty);
                tempObj.transform.parent = rWeapon;

                // Assigning transform.parent keeps the world pose, so the local values are reset
                // afterwards: centred on the mount in x and y, with the prefab's own local depth,
                // scale and rotation.
                Vector3 newPosition = tempObj.transform.localPosition;
                newPosition.x = 0;
                newPosition.y = 0;
                newPosition.z = main_hand_prefab.transform.localPosition.z;
                tempObj.transform.localPosition = newPosition;
                tempObj.transform.rotation = tempObj.transform.parent.rotation;
                tempObj.transform.localScale = main_hand_prefab.transform.localScale;
                tempObj.transform.localRotation = main_hand_prefab.transform.localRotation;
                if (tempObj.transform.FindChild("particle") != null)
                {
                    tempObj.transform.FindChild("particle").gameObject.SetActive(false);
                }
                // 设置武器属性
                if (null != GetComponent<HeroBase>())
                {
                    GetComponent<HeroBase>().weaponImbue_rHand = tempObj.GetComponent<WeaponImbue>();
                }
            }
            if (null != off_hand_prefab)
            {
                GameObject tempObj = Instantiate(off_hand_prefab) as GameObject;
                tempObj.transform.name = tempObj.transform.name.Replace("(Clone)", string.Empty);
                tempObj.transform.parent = lWeapon;

                Vector3 newPosition = tempObj.transform.localPosition;
                newPosition.x = 0;
                newPosition.y = 0;
                newPosition.z = off_hand_prefab.transform.localPosition.z;
                tempObj.transform.localPosition = newPosition;
                tempObj.transform.rotation = tempObj.transform.parent.rotation;
                tempObj.transform.localScale = off_hand_prefab.transform.localScale;
                tempObj.transform.localRotation = off_hand_prefab.transform.localRotation;


                // 设置武器属性
                if (null != GetComponent<HeroBase>())
                {
                    GetComponent<HeroBase>().weaponImbue_lHand = tempObj.GetComponent<WeaponImbue>();
                }

            }

        }

        // 更换护甲
        public void changeArmor(Sprite helmet_sprite, Sprite clothes_sprite, Sprite shoulder_sprite, 
                                Sprite haircut_sprite, Sprite hand_sprite, Sprite foot_sprite)
        {
            // Helmet, clothes and shoulder take the given sprites as passed, so null clears them.
            // A null haircut or hand sprite restores the setupAppearance look, and a null foot
            // sprite leaves the feet untouched. Call this only after setupAppearance, since the
            // hand fallback reads skinSprite.
            helmet.GetComponent<SpriteRenderer>().sprite = helmet_sprite;
            clothes.GetComponent<SpriteRenderer>().sprite = clothes_sprite;
            if (null != haircut_sprite)
            {
                hair.GetComponent<SpriteRenderer>().sprite = haircut_sprite;
            }
            else
            {
                hair.GetComponent<SpriteRenderer>().sprite = initialHairSprite;
            }
            if (null != hand_sprite)
            {
                Lhand.GetComponent<SpriteRenderer>().sprite = hand_sprite;
                Rhand.GetComponent<SpriteRenderer>().sprite = hand_sprite;
            }
            else
            {
                Lhand.GetComponent<SpriteRenderer>().sprite = skinSprite.hand;
                Rhand.GetComponent<SpriteRenderer>().sprite = skinSprite.hand;
            }

            if (null != foot_sprite)
            {
                Lfoot.GetComponent<SpriteRenderer>().sprite = foot_sprite;
                Rfoot.GetComponent<SpriteRenderer>().sprite = foot_sprite;
            }
            else
            {
            }
            if (null != shoulder)
            {
                shoulder.GetComponent<SpriteRenderer>().sprite = shoulder_sprite;
            }
        }

        // 显示头发
        public void showHair()
        {
            hair.gameObject.SetActive(true);
        }

        // 隐藏头发（比如穿了头盔带了帽子）
        public void hideHair()
        {
            hair.gameObject.SetActive(false);
        }

        // 更换发色
        public void ChangeHairColor(Color hairColor)
        {
            // Also tints the face feature and stores the colour in hair_color. Only this peer
            // changes, because hair colour is not synced. Any component on the object with a
            // ChangeheadPortrait method is told to refresh, and nothing happens if none has one.
            hair.GetComponent<SpriteRenderer>().color = hairColor;
            faceFeature.GetComponent<SpriteRenderer>().color = hairColor;
            hair_color = hairColor;
            SendMessage("ChangeheadPortrait", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// The setter goes through SetSyncVar with dirty bit 1 so OnSerialize includes the new
        /// value in the next update.
        /// </summary>
        public int NetworkDNA
        {
            get
            {
                return DNA;
            }
            set
            {
                base.SetSyncVar<int>((int)value, ref DNA, 1);
            }
        }
        private void UNetVersion()
        {
        }

        /// <summary>
        /// Server-side entry for the command; it reads the packed DNA written by
        /// CallCmdChangeAppearance.
        /// </summary>
        protected static void InvokeCmdCmdChangeAppearance(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdChangeAppearance called on client.");
                return;
            }
            ((HumanAppearance)obj).CmdChangeAppearance((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Key under which the static constructor registers the handler; clients write the same key
        /// so the server can route the message.
        /// </summary>
        static int kCmdCmdChangeAppearance = -115323931;
        /// <summary>
        /// On a host the command runs directly. A remote client writes two header shorts, the key,
        /// this object's netId and the DNA, then sends the message on channel 0. DNA travels as a
        /// packed uint, so a negative value is cast there and cast back on the server.
        /// </summary>
        public void CallCmdChangeAppearance(int dna)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdChangeAppearance called on server.");
                return;
            }
            if (base.isServer)
            {
                this.CmdChangeAppearance(dna);
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdChangeAppearance);
            networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
            networkWriter.WritePackedUInt32((uint)dna);
            base.SendCommandInternal(networkWriter, 0, "CmdChangeAppearance");
        }

        [Command]
        private void CmdChangeAppearance(int dna)
        {
            // Cleared here on the server; clients clear it when the new DNA arrives in
            // OnDeserialize.
            isSetupAppearance = false;
            NetworkDNA = dna;
        }


        /// <summary>
        /// Registers the command handler for the type before any instance exists.
        /// </summary>
        static HumanAppearance()
        {
            NetworkBehaviour.RegisterCommandDelegate(typeof(HumanAppearance), kCmdCmdChangeAppearance, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdChangeAppearance));
            NetworkCRC.RegisterBehaviour("HumanAppearance", 0);
        }
        /// <summary>
        /// With forceAll, only DNA is written, with no dirty mask. Otherwise the mask comes first,
        /// then DNA if bit 1 is set, and the return value says whether DNA was included.
        /// OnDeserialize reads the same layout, so the two must change together.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            if (forceAll)
            {
                writer.WritePackedUInt32((uint)DNA);
                return true;
            }
            bool flag = false;
            if ((base.syncVarDirtyBits & 1u) != 0u)
            {
                if (!flag)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    flag = true;
                }
                writer.WritePackedUInt32((uint)DNA);
            }
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
            }
            return flag;
        }

        /// <summary>
        /// Initial state sets DNA without touching isSetupAppearance, which is still false on a new
        /// object; later updates read the mask first.
        /// </summary>
        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (initialState)
            {
                DNA = (int)reader.ReadPackedUInt32();
                return;
            }
            int num = (int)reader.ReadPackedUInt32();
            if ((num & 1) != 0)
            {
                DNA = (int)reader.ReadPackedUInt32();
                isSetupAppearance = false;
            }
        }

        /// <summary>
        /// Activates every child of both weapon mounts, effect objects included; HideWeapon
        /// deactivates the same set.
        /// </summary>
        public void ShowWeapon()
        {
            if (lWeapon != null)
            {
                for (int i = 0; i < lWeapon.childCount; i++)
                {
                    lWeapon.GetChild(i).gameObject.SetActive(true);
                }
            }
            if (rWeapon != null)
            {
                for (int i = 0; i < rWeapon.childCount; i++)
                {
                    rWeapon.GetChild(i).gameObject.SetActive(true);
                }
            }
        }

        public void HideWeapon()
        {
            if (lWeapon != null)
            {
                for (int i = 0; i < lWeapon.childCount; i++)
                {
                    lWeapon.GetChild(i).gameObject.SetActive(false);
                }
            }

            if (rWeapon != null)
            {
                for (int i = 0; i < rWeapon.childCount; i++)
                {
                    rWeapon.GetChild(i).gameObject.SetActive(false);
                }
            }

        }
    }
}
