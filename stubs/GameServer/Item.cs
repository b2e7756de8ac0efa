// Stand-in for the game's servers (see Program.cs): an item held by an account.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// Wire layout (the client's Item and RoleEquipment): i32 itemIndex; i16 position; i32 type;
    /// i32 id; i32 num; u8 count + that many SubItem (i32 type, i32 id, u8 0); u8 0 elements.
    /// </summary>
    internal class Item
    {
        public int mItemIndex;
        public int mPosition;
        public int mType;
        public int mID;
        public int mNum;
        // Stones set into this item: slot → stone (type, id).
        public SortedDictionary<int, int[]> mStones = new SortedDictionary<int, int[]>();

        public Item(int itemIndex, int position, int type, int id, int num)
        {
            mItemIndex = itemIndex;
            mPosition = position;
            mType = type;
            mID = id;
            mNum = num;
        }

        public void Write(Writer w)
        {
            w.I32(mItemIndex).I16(mPosition).I32(mType).I32(mID).I32(mNum).U8(mStones.Count);
            foreach (int[] stone in mStones.Values)
            {
                w.I32(stone[0]).I32(stone[1]).U8(0);
            }
            w.U8(0);
        }
    }
}
