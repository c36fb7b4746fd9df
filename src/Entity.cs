/*
 * Base networked behaviour that reads the sizes of its "noumenon" and "shadow" children from their
 * BoxCollider2D bounds and keeps the facing sign rootDir applied to the transform's z scale and Y
 * rotation. When a noumenon child and a NetworkIdentity exist and there is no Item, it also syncs
 * the noumenon's local y. The server writes it into a SyncVar, or an owning local player sends it
 * by command when it changes, and other clients lerp toward it. Start must run before Update
 * because it finds the children and sets canSyncNoumenon.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.InteropServices;

namespace Solvenex
{
    public class Entity : NetworkBehaviour
    {
        /// <summary>
        /// Copied onto SortingObj only when Start adds that component itself.
        /// </summary>
        public bool isSortingComplex = false;
        /// <summary>
        /// Position source for IsInCamera; falls back to this game object when null.
        /// </summary>
        public GameObject sortingObject = null;
        public bool isNeedSorting = true;

        protected DDSystem ddSystem = null;

        protected Transform m_BodyTransform = null;
        /// <summary>
        /// Set in Start when the object has more than five children, making IsInCamera always
        /// return true.
        /// </summary>
        private bool isMustSorting = false;

        protected Transform m_shadowTransform = null;
        /// <summary>
        /// x and z come from the shadow collider's width and height; y is the noumenon collider's
        /// top measured from the root's y.
        /// </summary>
        protected Vector3 m_bodySize;
        public Transform BodyTransform
        {
            get { return m_BodyTransform; }
        }

        public Transform ShadowTransform
        {
            get { return m_shadowTransform; }
        }

        public Vector3 BodySize
        {
            get { return m_bodySize; }
        }

        /// <summary>
        /// Captured once in Start, before any synced height changes it.
        /// </summary>
        private Vector3 m_noumenon_originLocalPos;

        public Vector3 M_noumenon_originLocalPos
        {
            get { return m_noumenon_originLocalPos; }
        }

        /// <summary>
        /// Facing sign, 1 or -1; Update re-applies it whenever scale z differs, so a synced change
        /// turns the object on every peer.
        /// </summary>
        [SyncVar]
        protected int rootDir = 1;

        private bool canSyncNoumenon = false;  //是否同步Noumenon
        /// <summary>
        /// On an owning local player this holds the last y sent; elsewhere it holds the last target
        /// seen by the interpolation.
        /// </summary>
        private float last_target_noumenon_pos_y = 0f;  // 用于判断Noumenon位置是否有变化
        [SyncVar]
        private float target_noumenon_pos_y = 0f;  // 目标Noumenon位置

        //插值
        private float origin_noumenon_pos_y = 0f;   // 原始Noumenon位置
        private float last_sync_time = 0f;  // 位置同步间隔
        /// <summary>
        /// Length of the current lerp, the gap between the last two target changes, capped at one
        /// second.
        /// </summary>
        private float sync_delta_time = 0f;  // 总时间间隔

        private float sync_time_total = 0f;  // 已同步的总时间间隔
        protected virtual void Start()
        {
            // Find returns null when no object is named "system", so this line then throws.
            ddSystem = GameObject.Find("system").GetComponent<DDSystem>();
            if (null == sortingObject)
            {
                sortingObject = this.gameObject;
            }

            m_BodyTransform = transform.FindChild("noumenon");
            if (null != m_BodyTransform)
            {
                m_noumenon_originLocalPos = m_BodyTransform.localPosition;
                BoxCollider2D comp = m_BodyTransform.GetComponent<BoxCollider2D>();
                if (null != comp)
                {
                    // For example, a root at y 2 and a collider top at 3.5 give a body height of
                    // 1.5.
                    m_bodySize.y = comp.bounds.max.y - transform.position.y;
                }
            }

            m_shadowTransform = transform.FindChild("shadow");
            if (null != m_shadowTransform)
            {
                BoxCollider2D comp = m_shadowTransform.GetComponent<BoxCollider2D>();
                if (null != comp)
                {
                    m_bodySize.x = comp.bounds.size.x;
                    m_bodySize.z = comp.bounds.size.y;
                }
            }

            //只有带Noumenon的并且是NetworkIdentity的单位才会同步竖直位置
            //物品由于特殊原因不会同步高度位置
            if (null != m_BodyTransform && null != GetComponent<NetworkIdentity>() && null == GetComponent<Item>())
            {
                canSyncNoumenon = true;
            }

            // A zero z scale counts as facing -1.
            if (transform.localScale.z > 0) {
                rootDir = 1;
            } else {
                rootDir = -1;
            }

            if (rootDir > 0) {
                Quaternion t = Quaternion.Euler(new Vector3(0, 0, 0));
                transform.localRotation = t;
            } else {
                Quaternion t = Quaternion.Euler(new Vector3(0, 180, 0));
                transform.localRotation = t;
            }
            if(transform.childCount > 5) {
                isMustSorting = true;
            }

            //针对一些特殊情况使用更小的同步间隔
            NetworkTransform nt = GetComponent<NetworkTransform>();
            // Only lowers the interval, for example 0.1 becomes 0.017; components already at or
            // below that keep all their own settings.
            if(nt != null && nt.sendInterval > 0.017f){
                nt.sendInterval = 0.017f;
                nt.interpolateMovement = 0.25f;
                nt.snapThreshold = 3f;
                nt.movementTheshold = (0.01f);
            }

            // An existing SortingObj is left untouched, including its isSortingComplex.
            if(isNeedSorting && this.gameObject.GetComponent<SortingObj>() == null)
            {
                this.gameObject.AddComponent<SortingObj>();
                if (isSortingComplex)
                {
                    this.gameObject.GetComponent<SortingObj>().isSortingComplex = true;
                }
            }
        }

        protected virtual void Update()
        {
            // Sizes are recomputed every frame because the colliders move with the noumenon.
            if (null != m_BodyTransform)
            {
                BoxCollider2D comp = m_BodyTransform.GetComponent<BoxCollider2D>();
                if (null != comp)
                {
                    m_bodySize.y = comp.bounds.max.y - transform.position.y;
                }
            }

            if (null != m_shadowTransform)
            {
                BoxCollider2D comp = m_shadowTransform.GetComponent<BoxCollider2D>();
                if (null != comp)
                {
                    m_bodySize.x = comp.bounds.size.x;
                    m_bodySize.z = comp.bounds.size.y;
                }
            }

            //竖直位置的同步
            if (canSyncNoumenon)
            {
                // Without local player authority the server owns the height: it copies y into the
                // SyncVar each frame and clients interpolate.
                if (!localPlayerAuthority)
                {
                    if (isServer)
                    {
                        target_noumenon_pos_y = m_BodyTransform.localPosition.y;
                    }
                    else if (isClient)
                    {
                        UpdateNoumenonInterpolation();
                    }
                }
                else
                {
                    // With authority, only the owner's changes are sent, one command per changed
                    // y; other peers interpolate.
                    if (isLocalPlayer)
                    {
                        if (last_target_noumenon_pos_y != m_BodyTransform.localPosition.y)
                        {
                            TestChangeNoumenon(m_BodyTransform.localPosition.y);
                            last_target_noumenon_pos_y = m_BodyTransform.localPosition.y;
                        }
                    }
                    else
                    {
                        UpdateNoumenonInterpolation();
                    }
                }
            }

            // Applies a rootDir that arrived by sync or by a command on the server.
            if (rootDir != transform.localScale.z) {
                Vector3 v = transform.localScale;
                v.z = rootDir;
                transform.localScale = v;
                if (rootDir > 0) {
                    Quaternion t = Quaternion.Euler(new Vector3(0, 0, 0));
                    transform.localRotation = t;
                    
                } else {
                    Quaternion t = Quaternion.Euler(new Vector3(0, 180, 0));
                    transform.localRotation = t;
                }  
            }
        }

        //竖直位置同步
        [ClientCallback]
        private void TestChangeNoumenon(float noumenon_y)
        {
            // Does nothing when no client is running, such as on a dedicated server.
            if (!NetworkClient.active) return;
            CmdChangeNoumenon(noumenon_y);
        }

        /// <summary>
        /// Runs on the server; writing the SyncVar there sends the value to clients.
        /// </summary>
        [Command(channel = 0)]
        private void CmdChangeNoumenon(float noumenon_y)
        {
            target_noumenon_pos_y = noumenon_y;
        }

        [ClientCallback]
        protected void TestChangeRootDir(int dir)
        {
            if (!NetworkClient.active) return;
            CmdChangeRootDir(dir);
        }

        [Command(channel = 0)]
        protected void CmdChangeRootDir(int dir)
        {
            // Normalises to 1 or -1, so 0 becomes -1.
            if(dir >0){
                rootDir = 1;
            }else{
                rootDir =-1;
            }
        }

        //Revive和下线计时器 专用
        public void changeDir(int dir){
            // Applies scale and rotation at once instead of waiting for Update.
            rootDir = dir;
            Vector3 v = transform.localScale;
            v.z = rootDir;
            transform.localScale = v;
            
            if (rootDir > 0) {
                Quaternion t = Quaternion.Euler(new Vector3(0, 0, 0));
                transform.localRotation = t;
            } else {
                Quaternion t = Quaternion.Euler(new Vector3(0, 180, 0));
                transform.localRotation = t;
            }
        }
        public int getDir(){
            return rootDir;
        }

        //destory self
        public void DestorySelf(){
            // The server destroys across the network and locally, an offline object only locally,
            // and a pure client does nothing.
            if (this.isServer){
                NetworkServer.Destroy(this.gameObject);
                Destroy(this.gameObject);
            }else if (!isClient && !isServer){
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Called when the networked object is removed on this peer.
        /// </summary>
        public override void OnNetworkDestroy(){
            base.OnNetworkDestroy();
            Destroy(this.gameObject);
            this.transform.parent = null;
        }

        /*! 先把target_nopumenon_pos_y赋值给origin_nopumenon_pos_y，再把target_noumenon_pos_y赋值为新值。每次判断origin_nopumenon_pos_y和新的target_noumenon_pos_y是否变化，再进行插值运算等逻辑*/
        private void UpdateNoumenonInterpolation()
        {
            // A new target starts a segment from the current y. Example: targets arrive 0.1 s
            // apart, origin 0, target 1; after 0.05 s the fraction is 0.5, giving y 0.5. Once the
            // elapsed time reaches the segment length, y is no longer written.
            if (last_target_noumenon_pos_y != target_noumenon_pos_y)
            {
                // 记录NoumenonPos值的变化
                last_target_noumenon_pos_y = target_noumenon_pos_y;
                //记录原始位置
                origin_noumenon_pos_y = m_BodyTransform.localPosition.y;
                // 计算时间
                sync_delta_time = Time.realtimeSinceStartup - last_sync_time;
                // The first change after startup, or one after a long pause, lerps over one second
                // at most.
                if (sync_delta_time > 1)
                {
                    sync_delta_time = 1f;
                }
                last_sync_time = Time.realtimeSinceStartup;
                // 重置时间
                sync_time_total = 0f;
            }

            //同步非实时时间差
            if (sync_time_total < sync_delta_time)
            {
                //累积总时长
                sync_time_total += Time.deltaTime;

                //计算差值
                float val = target_noumenon_pos_y;
                // A zero-length segment snaps straight to the target.
                if (sync_delta_time != 0)
                {
                    val = Mathf.Lerp(origin_noumenon_pos_y, target_noumenon_pos_y, sync_time_total / sync_delta_time);
                }
                //设定差值
                Vector3 localPos = m_BodyTransform.localPosition;
                // Guards against a NaN from the division reaching the transform.
                if (!float.IsNaN(val))
                {
                    localPos.y = val;
                    m_BodyTransform.localPosition = localPos;
                }
            }
        }


	/**
	 * for optimzation issues
	 * the sap is from this post on the unity forms
	 * http://forum.unity3d.com/threads/how-to-check-if-a-renderer-is-visible.83783/
	 * |_________________| 
	 * |_______|〇|_______| 
	 * |_________________|  
	 *   <-   +++   -> 
	 * <-    +++     ->
	 * <-  SCREEN   ->
	 * I add + 1f to y to include a chunk as a border while the camera is scrolling
	 * */
		public bool IsInCamera(){
			if (isMustSorting) {
				return true;
			}
			if (null == sortingObject)
			{
				sortingObject = this.gameObject;
			}
			Vector3 objPosition = sortingObject.transform.position;
			Vector3 cameraPosition = Camera.main.transform.position;
			float cameraSize = Camera.main.orthographicSize;
			// With orthographic size 5 and the camera at (0, 0), visible x spans -11 to 11 and y
			// spans -6 to 6, edges included.
			float cSx = cameraSize * 2.2f;
			float cSy = cameraSize + 1f;
			if (objPosition.x < cameraPosition.x - cSx || objPosition.x > cameraPosition.x + cSx ||
			    objPosition.y < cameraPosition.y - cSy || objPosition.y > cameraPosition.y + cSy)
				return false;
			return true;
		}

        protected virtual void OnDestroy()
        {

        }

        public int NetworkrootDir
        {
            get
            {
                return rootDir;
            }
            // The setter goes through SetSyncVar with dirty bit 1, marking rootDir for sending.
            [param: In]
            set
            {
                SetSyncVar<int>(value, ref rootDir, 1u);
            }
        }
	}
}
