/*
 * Keeps one scene object alive for the whole game, advances the download and scene managers on
 * every frame, and hands each downloaded table's text to the loader for that table. LoadIable
 * picks the loader by table name. All item tables go to the same item-table loader, told apart by
 * the type value passed with them. The dungeon and passive-skill tables are split into lines and
 * fed in chunks. Any name without a case falls to the default and is ignored.
 */
using ObneTra;
using UnityEngine;

/// <summary>
/// Script of the scene object "NoDestory", which lives for the whole game. It moves the download
/// queue (and a waiting map) on every frame and hands each downloaded settings table to its loader.
/// </summary>
public class NoDestory : MonoBehaviour
{
    /// <summary>
    /// Lines per call of the chunked loaders (dungeons, passive skills).
    /// </summary>
    private const int TABLE_STEP_SIZE = 50;

    /// <summary>
    /// Runs once when the object wakes, before any frame's Update.
    /// </summary>
    void Awake()
    {
        // Without this the object would be destroyed on a scene change, and the download and scene
        // queues would stop moving.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Both managers advance only through this call, so they move once per frame while this object
    /// is active.
    /// </summary>
    void Update()
    {
        DownloadManager.Instance.Update();
        SceneManager.Instance.Update();
    }

    /// <summary>
    /// tableName is the file name without ".unity3D" (see LoadData). Tables no code reads
    /// (juqing, lowdownload, npcdlgtxt, state_c, guidtrigger) are ignored.
    /// </summary>
    public void LoadIable(string tableName, string text)
    {
        // Matching is exact and case-sensitive, so a name that differs only in case falls through
        // to the default and is not loaded.
        switch (tableName)
        {
            case "rolenormal": RoleTable.Instance.loadRoleTable(text); break;
            case "itemweapon": ItemTable.Instance.loadItemTable((int)ItemType.IT_Weapon, text); break;
            case "itemhull": ItemTable.Instance.loadItemTable((int)ItemType.IT_Hull, text); break;
            case "itemkeel": ItemTable.Instance.loadItemTable((int)ItemType.IT_Keel, text); break;
            case "itemsailpaddle": ItemTable.Instance.loadItemTable((int)ItemType.IT_SailPaddle, text); break;
            case "itemarmor": ItemTable.Instance.loadItemTable((int)ItemType.IT_Armor, text); break;
            case "itemstatue": ItemTable.Instance.loadItemTable((int)ItemType.IT_Statue, text); break;
            case "itemconsumable": ItemTable.Instance.loadItemTable((int)ItemType.IT_Consumable, text); break;
            case "itemdestiny": ItemTable.Instance.loadItemTable((int)ItemType.IT_Destiny, text); break;
            case "itemcommandimmortality": ItemTable.Instance.loadItemTable((int)ItemType.IT_CommandImmortality, text); break;
            case "itembloodimmortality": ItemTable.Instance.loadItemTable((int)ItemType.IT_BloodImmortality, text); break;
            case "itemwiseimmortality": ItemTable.Instance.loadItemTable((int)ItemType.IT_WiseImmortality, text); break;
            case "itemcombine": ItemTable.Instance.loadItemTable((int)ItemType.IT_Combine, text); break;
            case "itemmaterial": ItemTable.Instance.loadItemTable((int)ItemType.IT_Material, text); break;
            case "itemgift": ItemTable.Instance.loadItemTable((int)ItemType.IT_Gift, text); break;
            case "itemstone": ItemTable.Instance.loadItemTable((int)ItemType.IT_Stone, text); break;
            // The money table goes into the item table under the money entity type, not an item
            // type, so money entries share the item lookup.
            case "itemmoney": ItemTable.Instance.loadItemTable((int)EntityType.ENTITY_MONEY, text); break;
            case "formations": FormationTable.Instance.loadFormationTable(text); break;
            case "formationupgrade": FormationUpgradeTable.Instance.loadFormationUpgradeTable(text); break;
            case "talknpc": TalkNpcTable.Instance.loadTalkNpcTable(text); break;
            case "enemies": EnemyTable.Instance.loadEnemyTable(text); break;
            case "maps": MapTable.Instance.loadMapTable(text); break;
            case "dungeongroup": DungeonGroupTable.Instance.loadDungeonGroupTable(text); break;
            case "guidestep": GuideStepTable.Instance.loadGuideStepTable(text); break;
            case "namepart0": NameTable.Instance.loadNamePart0(text); break;
            case "namepart1": NameTable.Instance.loadNamePart1(text); break;
            case "objects": ObjectTable.Instance.loadObjectTable(text); break;
            case "vipdesc": VipDescTable.Instance.loadVipDescTable(text); break;
            case "fightsoulstate": HeroesFightStateTable.Instance.loadHeroesFightStateTable(text); break;
            case "skytempleenemy": SkyTempleTable.Instance.loadSkyTempleTable(text); break;
            case "skills_c": SkillEffectTable.Instance.loadSkillEffectTable(text); break;
            case "config": ConfigTable.Instance.loadConfigTable(text); break;
            case "loadingtips": ChangeSceneMgr.Instance.loadLoadingTipsTable(text); break;
            case "uinotice": TUINotice.loadUINoticeTable(text); break;
            case "dungeons":
            {
                // Splitting empty text still gives one element, so the loop below runs once.
                string[] lines = text.Split('\n');
                // The chunk index i is passed, not a line offset. For example, 120 lines run i =
                // 0, 1, 2 (0, 50 and 100 are below 120), and stop at 3 because 150 is not.
                for (int i = 0; i * TABLE_STEP_SIZE < lines.Length; i++)
                {
                    DungeonTable.Instance.loadDungeonTable(lines, i, TABLE_STEP_SIZE);
                }
                break;
            }
            case "passiveskills":
            {
                // Split and chunked exactly like the dungeon table above, using the same step
                // size.
                string[] lines = text.Split('\n');
                for (int i = 0; i * TABLE_STEP_SIZE < lines.Length; i++)
                {
                    PassiveSkillTable.Instance.loadPassiveSkillTable(lines, i, TABLE_STEP_SIZE);
                }
                break;
            }
            // Names with no case here are dropped without a load and without any message.
            default: break;
        }
    }
}
