/*
 * A story NPC that steps through a localized dialog whenever the player presses PickUp, with every
 * step broadcast to clients by RPC. On each client the RPC shows the next line, finishes a line
 * still being typed, or ends the talk. After the final line it plays a laugh, and on the next
 * press once that line has finished it ends the conversation. A second list of cast-failure lines
 * plays on a 4 second timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex {
public class StoryNPC_Chapter0EvilEarl : StoryNPC {
    public List<DictionaryOfGameLanguageAndString> m_defaultDialog;

    private int m_currentDialogIndex = 0;
    private Animator animator;
    private Chapter0_EvilEarl chapter0_EvilEarl;

    public List<DictionaryOfGameLanguageAndString> castFailDialog;
    private int m_currentCastFailDialogIndex = 0;


    /// <summary>
    /// Returns the current line in the active language and then advances. Callers check IsEndDialog
    /// first, since reading past the end throws.
    /// </summary>
    public string NextSentence() { return m_defaultDialog[m_currentDialogIndex++][GameSettingMgr.singleton.language]; }

    /// <summary>
    /// True once every default line has been handed out.
    /// </summary>
    public bool IsEndDialog() {
        if (m_currentDialogIndex >= m_defaultDialog.Count) return true;

        return false;
    }

    public bool IsHasDialog() {
        return m_defaultDialog.Count > 0;
    }


    /// <summary>
    /// Same post-increment pattern as NextSentence, applied to the cast-failure lines.
    /// </summary>
    public string NextCastFailSentence() { return castFailDialog[m_currentCastFailDialogIndex++][GameSettingMgr.singleton.language]; }

    public bool IsEndCastFailDialog() {
        if (m_currentCastFailDialogIndex >= castFailDialog.Count) return true;

        return false;
    }

    public bool IsHasCastFailDialog() {
        return castFailDialog.Count > 0;
    }

    protected override void Start() {
        base.Start();
        animator = GetComponent<Animator>();
        chapter0_EvilEarl = GetComponent<Chapter0_EvilEarl>();
    }


    /// <summary>
    /// Only PickUp advances the dialog; other keys are ignored.
    /// </summary>
    protected override void ButtomPressed(InputController.KeyType key) {
        if (!isServer) return;
        base.ButtomPressed(key);

        switch (key) {
            case InputController.KeyType.PickUp:

                // The server only broadcasts; each client, including the host, advances its own
                // dialog index inside the RPC.
                CallRpcCastStartTalk();

                break;
        }
    }

    [ClientRpc]
    void RpcCastStartTalk() {
        if (IsHasDialog()) {

            // Ends the talk only after the last line was shown and the box has finished it.
            if (IsEndDialog() && dialogBox.isTalkingEnd) {
                EndTalking();
                chapter0_EvilEarl.EndTalking();
            }
            else {
                animator.CrossFade("talking", 0.1f);
                // The first line opens the dialog box when none exists yet.
                if (null == dialogBox) {
                    Talking(NextSentence(), false, isUseJoystick, false);
                }
                else if (dialogBox.isTalkingEnd) {
                    Talking(NextSentence(), false, isUseJoystick, false);

                    // The last line was just handed out, so the laugh plays with it.
                    if (IsEndDialog()) {
                        ddSystem.audioMgr.playSoundEffect("evil_laugh", false, false, true);
                    }
                }
                else {
                    // If the current line is still being shown, a press finishes it instead of
                    // advancing.
                    dialogBox.EndTaking();
                }
            }
        }
    }

    public override void PlayerCtrl() {
        if (!isServer) return;
        base.PlayerCtrl();
        // Opening control shows the first line at once, without waiting for a press.
        CallRpcCastStartTalk();
    }

    public void CastFailedTalking()
    {
        // Does nothing when no cast-failure lines exist.
        if (IsHasCastFailDialog()) {
            animator.CrossFade("talking", 0.1f);
            StartCoroutine(CastFailedTalkingTimer());
        }
    }

    IEnumerator CastFailedTalkingTimer() {
        // E.g. three lines show at 0, 4 and 8 s, and EndTalking follows at 12 s. The index is
        // never reset, so a later call ends the talk at once.
        while (!IsEndCastFailDialog()) {
            animator.CrossFade("talking", 0.1f);
            Talking(NextCastFailSentence(), true, isUseJoystick, false);
            yield return new WaitForSeconds(4.0f);
        }
        EndTalking();
    }

    #region UNET_ZONE
    void UNetVersion(){}

    private static int kRpcRpcCastStartTalk;

    /// <summary>
    /// Takes no arguments, so nothing is read from the reader.
    /// </summary>
    protected static void InvokeRpcRpcCastStartTalk(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcCastStartTalk called on server.");
            return;
        }
        ((StoryNPC_Chapter0EvilEarl)obj).RpcCastStartTalk();
    }

    public void CallRpcCastStartTalk()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcCastStartTalk called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)StoryNPC_Chapter0EvilEarl.kRpcRpcCastStartTalk);
        networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
        // Nothing is written after the netId, because the RPC has no parameters.
        base.SendRPCInternal(networkWriter, 0, "RpcCastStartTalk");
    }

    static StoryNPC_Chapter0EvilEarl()
    {
        StoryNPC_Chapter0EvilEarl.kRpcRpcCastStartTalk = -2116828697;
        // Binds the hash to InvokeRpcRpcCastStartTalk so received talk RPCs reach this type.
        NetworkBehaviour.RegisterRpcDelegate(typeof(StoryNPC_Chapter0EvilEarl), StoryNPC_Chapter0EvilEarl.kRpcRpcCastStartTalk, new NetworkBehaviour.CmdDelegate(StoryNPC_Chapter0EvilEarl.InvokeRpcRpcCastStartTalk));
        NetworkCRC.RegisterBehaviour("StoryNPC_Chapter0EvilEarl", 0);
    }
    #endregion
}
}
