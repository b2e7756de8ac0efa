/*
 * Keeps, for each task, which NPC shows a task mark and which mark it is, and puts that mark on
 * the NPC's actor as a sprite. Marks for tasks that can be accepted and marks for accepted tasks
 * are kept in two separate tables, both keyed by task ID. Every add or remove redraws the mark of
 * just the NPC it touches, and ShowMark works out that NPC's mark again from both tables.
 * onMapLoaded redraws every NPC that has an entry, because the sprites belong to actor objects
 * that the map rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// Task marks over NPCs: "!" (Mark0) where a task can be accepted, "?" (Mark1) where an accepted
    /// task is handed in, yellow when the player can act, gray otherwise. An NPC with several marks
    /// shows the one of highest NpcMarkPriority, as a "NpcMark" sprite child of its actor.
    /// </summary>
    public class NpcMarkManager
    {
        /// <summary>
        /// The instance is created lazily and shared, so the mark tables stay alive across map
        /// loads until Clear is called.
        /// </summary>
        private static NpcMarkManager m_self = null;
        public static NpcMarkManager Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new NpcMarkManager();
                }
                return m_self;
            }
        }

        // task ID -> (NPC ID, mark)
        private Dictionary<int, KeyValuePair<int, NpcMarkPriority>> mMarks = new Dictionary<int, KeyValuePair<int, NpcMarkPriority>>();
        /// <summary>
        /// Maps a task ID to its end NPC and its "?" mark. It is kept apart from mMarks, so
        /// accepting a task does not remove that task's "!" entry; RemoveMark has to be called for
        /// that.
        /// </summary>
        private Dictionary<int, KeyValuePair<int, NpcMarkPriority>> mAcceptedMarks = new Dictionary<int, KeyValuePair<int, NpcMarkPriority>>();

        /// <summary>
        /// A level-limited task (start NPC -1) gets no mark.
        /// </summary>
        public void AddMark(TaskCanAcceptInfo info)
        {
            // Any negative start NPC returns here, before a table or a sprite is changed.
            if (info.mStartNpc < 0)
            {
                return;
            }
            // A level limit of 15 gives a gray "!". A limit of 0 gives a yellow "!".
            NpcMarkPriority mark = info.mLevelLimitation > 0 ? NpcMarkPriority.NMP_GrayMark0 : NpcMarkPriority.NMP_YellowMark0;
            // The indexer replaces any earlier entry for the same task, so the same task sent
            // again with a new limit changes its mark.
            mMarks[info.mTaskID] = new KeyValuePair<int, NpcMarkPriority>(info.mStartNpc, mark);
            ShowMark(info.mStartNpc);
        }

        public void AddAcceptedMark(TaskInfo info)
        {
            // A completed task gets a yellow "?". A task that is still in progress gets a gray
            // one.
            NpcMarkPriority mark = info.mCompleted ? NpcMarkPriority.NMP_YellowMark1 : NpcMarkPriority.NMP_GrayMark1;
            mAcceptedMarks[info.mTaskID] = new KeyValuePair<int, NpcMarkPriority>(info.mEndNpc, mark);
            ShowMark(info.mEndNpc);
        }

        public void RemoveMark(int taskId)
        {
            // A task ID that is not in the table is ignored.
            Remove(mMarks, taskId);
        }

        public void RemoveAcceptedMark(int taskId)
        {
            Remove(mAcceptedMarks, taskId);
        }

        /// <summary>
        /// Only the tables are emptied. A sprite that is already shown stays until ShowMark runs
        /// for that NPC again.
        /// </summary>
        public void Clear()
        {
            mMarks.Clear();
            mAcceptedMarks.Clear();
        }

        /// <summary>
        /// The map's NPCs are new objects, so every mark is put on again (when bShow).
        /// </summary>
        public void onMapLoaded(bool bShow)
        {
            if (!bShow)
            {
                return;
            }
            // An NPC that has several tasks is listed once for each task and redrawn each time,
            // and every redraw gives it the same sprite.
            List<int> npcs = new List<int>();
            foreach (KeyValuePair<int, NpcMarkPriority> mark in mMarks.Values)
            {
                npcs.Add(mark.Key);
            }
            foreach (KeyValuePair<int, NpcMarkPriority> mark in mAcceptedMarks.Values)
            {
                npcs.Add(mark.Key);
            }
            foreach (int npc in npcs)
            {
                ShowMark(npc);
            }
        }

        private void Remove(Dictionary<int, KeyValuePair<int, NpcMarkPriority>> marks, int taskId)
        {
            if (marks.ContainsKey(taskId))
            {
                // The NPC is read before the entry is removed, so that ShowMark can redraw it from
                // the marks it still has.
                int npc = marks[taskId].Key;
                marks.Remove(taskId);
                ShowMark(npc);
            }
        }

        private void ShowMark(int npcId)
        {
            // The search starts at NMP_Unknown, and only a mark that compares higher replaces it,
            // so an NPC with no entries ends with NMP_Unknown.
            NpcMarkPriority best = NpcMarkPriority.NMP_Unknown;
            foreach (KeyValuePair<int, NpcMarkPriority> mark in mMarks.Values)
            {
                if (mark.Key == npcId && mark.Value > best)
                    best = mark.Value;
            }
            foreach (KeyValuePair<int, NpcMarkPriority> mark in mAcceptedMarks.Values)
            {
                if (mark.Key == npcId && mark.Value > best)
                    best = mark.Value;
            }

            // The actor is found by its name, the enum member name followed by the ID, so NPC 12
            // is "E_DialogNpc12".
            GameObject npc = GameObject.Find(EActorType.E_DialogNpc.ToString() + npcId);
            if (npc == null)
            {
                // If the NPC is not on the current map, nothing is drawn. Its entries stay in the
                // tables for onMapLoaded.
                return;
            }
            Transform markTrans = npc.transform.FindChild("NpcMark");
            // When no mark is left for the NPC, its sprite child is destroyed.
            if (best == NpcMarkPriority.NMP_Unknown)
            {
                if (markTrans != null)
                {
                    Object.Destroy(markTrans.gameObject);
                }
                return;
            }
            // The sprite child is created once and then reused, and every later call only changes
            // its sprite name.
            if (markTrans == null)
            {
                GameObject go = new GameObject("NpcMark");
                go.transform.parent = npc.transform;
                go.AddComponent<UISprite>();
                markTrans = go.transform;
            }
            // The code counts every value at or above NMP_YellowMark0 as yellow, so the enum order
            // decides the colour.
            bool yellow = best >= NpcMarkPriority.NMP_YellowMark0;
            bool question = best == NpcMarkPriority.NMP_GrayMark1 || best == NpcMarkPriority.NMP_YellowMark1;
            // NMP_YellowMark1 gives "yellowwenhao" and NMP_GrayMark0 gives "graytanhao".
            markTrans.GetComponent<UISprite>().spriteName = (yellow ? "yellow" : "gray") + (question ? "wenhao" : "tanhao");
        }
    }
}
