// Stand-in for the Spine skeleton animation runtime (Spine.Unity), not the real runtime: it holds the animation name, time scale and slot attachments, and draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class SlotData
    {
        public SlotData(string name) { Name = name; }
        public string Name { get; }
        public string AttachmentName { get; set; }
    }

    public class SkeletonData
    {
        readonly Dictionary<string, SlotData> m_Slots = new Dictionary<string, SlotData>();

        // The skeleton's art is not here, so, like a blank placeholder, it has any slot asked for.
        public SlotData FindSlot(string slotName)
        {
            if (!m_Slots.TryGetValue(slotName, out SlotData slot))
            {
                slot = new SlotData(slotName);
                m_Slots[slotName] = slot;
            }
            return slot;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset
    {
        SkeletonData m_Data;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (m_Data == null) m_Data = new SkeletonData();
            return m_Data;
        }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        // The animation playing (null: none).
        public string AnimationName { get; set; }
    }
}
