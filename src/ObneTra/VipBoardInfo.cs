/*
 * Builds the VIP board from a JSON string. The "Vip" and "Single" properties are each read into
 * their own list of VipInfo, and both go through buildInfo. Each entry supplies Title, Description
 * and an Items array. Every item in that array is a three-element array of integer text: item
 * type, ID and count.
 */
using Json;
using System;
using System.Collections.Generic;

namespace ObneTra
{
    public class VipItemInfo
    {
        public ItemType mType;
        public int mID;
        public int mNum;
    }
    public class VipInfo
    {
        public string mTitle;
        public string mDescription;
        public List<VipItemInfo> mItems;
        public VipInfo()
        {
            this.mItems = new List<VipItemInfo>();
        }
    }
    public class VipBoardInfo
    {
        public List<VipInfo> mVips;
        public List<VipInfo> mSingles;
        public VipBoardInfo(string jsonString)
        {
            
            // Both lists exist before parsing starts, so buildInfo can append to them directly.
            this.mVips = new List<VipInfo>();
            this.mSingles = new List<VipInfo>();
            JsonObject jsonObject = new JsonObject(jsonString);
            this.buildInfo(jsonObject["Vip"], this.mVips);
            this.buildInfo(jsonObject["Single"], this.mSingles);
        }
        private void buildInfo(JsonProperty vip, List<VipInfo> infoList)
        {
            // Entries are added in JSON order, and each entry's items keep their array order.
            foreach (JsonProperty current in vip.Items)
            {
                VipInfo vipInfo = new VipInfo();
                vipInfo.mTitle = current["Title"].Value;
                vipInfo.mDescription = current["Description"].Value;
                JsonProperty jsonProperty = current["Items"];
                foreach (JsonProperty current2 in jsonProperty.Items)
                {
                    VipItemInfo vipItemInfo = new VipItemInfo();
                    // The three values are read by position as type, ID and count. int.Parse
                    // throws FormatException on non-integer text, and the cast to ItemType accepts
                    // any integer, including ones the enum does not name.
                    vipItemInfo.mType = (ItemType)(int.Parse(current2[0].Value));
                    vipItemInfo.mID = int.Parse(current2[1].Value);
                    vipItemInfo.mNum = int.Parse(current2[2].Value);
                    vipInfo.mItems.Add(vipItemInfo);
                }
                infoList.Add(vipInfo);
            }
        }
    }
}
