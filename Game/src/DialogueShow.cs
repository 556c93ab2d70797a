/*
 * Static queue of dialogue steps played one at a time: Add fills it from JSON rows or ready
 * Dialogue objects, and Show dequeues the next step into a guide dialog whose callback calls Show
 * again, so the whole queue plays in order before cb receives 1. Queue and current layer are
 * static, shared by all callers and kept between runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class DialogueShow
{
    private static Queue<Dialogue> m_queDialogues = new Queue<Dialogue>();

    private static GameObject m_pobjDialogueLayer = null;

    public static void Add(LitJson.JsonData dialogs)
    {
        // Each row needs "Dialogue", "Orientations", "Icon" and "NPC"; Orientations 1 puts the
        // speaker left, any other number right, and a non-numeric value makes int.Parse throw,
        // leaving earlier rows queued.
        for (int i = 0; i < dialogs.Count; i++)
        {
            Dialogue dialogue = new Dialogue();
            dialogue.content = dialogs[i]["Dialogue"].ToString();
            if (int.Parse(dialogs[i]["Orientations"].ToString()) == 1)
            {
                dialogue.leftPerson = dialogs[i]["Icon"].ToString();
                dialogue.leftName = dialogs[i]["NPC"].ToString();

                // The "player_name" placeholder becomes the player's nickname and the icon gains a
                // sex prefix: "hero" becomes "m_hero" when Sex is 0, "f_hero" otherwise.
                if (dialogue.leftName == "player_name")
                {
                    dialogue.leftPerson = (UserData.Instance.Info.Sex == 0 ? "m_" : "f_") + dialogue.leftPerson;
                    dialogue.leftName = UserData.Instance.Info.NickName;
                }
                    
            }
            else
            {
                dialogue.rightPerson = dialogs[i]["Icon"].ToString();
                dialogue.rightName = dialogs[i]["NPC"].ToString();

                if (dialogue.rightName == "player_name")
                {
                    dialogue.rightPerson = (UserData.Instance.Info.Sex == 0 ? "m_" : "f_") + dialogue.rightPerson;
                    dialogue.rightName = UserData.Instance.Info.NickName;
                }    
            }

            m_queDialogues.Enqueue(dialogue);
        }
    }


    public static void Add(Dialogue dialog)
    {
        m_queDialogues.Enqueue(dialog);
    }


    public static void Show(System.Action<int> cb)
    {
        // The previous step's dialog is destroyed before the next is created; an empty queue, even
        // on the first call, gives cb 1 at once.
        if (m_pobjDialogueLayer != null)
        {
            UISystem.Instance.DestroyGuideDialog();
        }
        m_pobjDialogueLayer = null;
        if (m_queDialogues.Count == 0)
        {
            if (cb != null) cb(1);
            return;
        }

        Dialogue dialog = m_queDialogues.Dequeue();
        if (GameClient.Instance.ConsoleMode)
        {
            UISystem.Instance.CreateDialogGuideBoxForConsole("GuideDialogs/HD_White_Dialog", (layer) =>
            {
                m_pobjDialogueLayer = layer.gameObject;
                layer.GetComponent<StepDialog>().Init(dialog);
                // The step's own result is ignored; finishing any step just advances the queue.
                layer.GetComponent<StepDialog>().SetCallback((ret) =>
                {
                    Show(cb);
                });
            });
        }
        else
        {
            UISystem.Instance.CreateDialogGuideBox("Guide/White_Dialog", (layer) =>
            {
                
                m_pobjDialogueLayer = layer.gameObject;
                layer.GetComponent<StepDialog>().Init(dialog);
                layer.GetComponent<StepDialog>().SetCallback((ret) =>
                {
                    Show(cb);
                });
            });
        }
    }
}
