/*
 * Holds the scenario cut-scene data the tool edits, plus the option lists its pickers use.
 * Initialize fills the NPC name list from StringID enum names, and fills the background list by
 * scanning an asset folder tree for PNG files. SetPath must run before SaveData or LoadData, which
 * write and read the data as XML at a path resolved against the working directory. The XML classes
 * below map each scenario to its scenes and each scene to its events, storing enums as their names
 * in attributes.
 */
namespace ScenarioTool
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;

	using System.Xml;
	using System.Xml.Serialization;

    using UnityEngine;

    public class DataManager : Singleton<DataManager>
    {
        private const string SenarioDataFileName = "ScenarioCutSceneDatas.xml";
        private const string BgFileFolderPath = "Assets/Prefabs/UI/Icon/BuildingIcon";
        private const string NpcImageFolderPath = "Assets/Prefabs/UI/Portrait";
        private const string GameDataPath = "../../Data/";

        /// <summary>
        /// This is null until SetPath runs; before that, SaveData throws and LoadData returns
        /// false.
        /// </summary>
        private string m_filePath;

        private List<string> m_npcNameList = new List<string>();
        private List<string> m_bgNameList = new List<string>();

        public DataManager() { }

        private ScenarioDatasInTool m_data = new ScenarioDatasInTool();

        public List<string> GetNpcNames()
        {
            return this.m_npcNameList;
        }

        public List<string> GetBgNames()
        {
            return this.m_bgNameList;
        }

        public ScenarioDatasInTool GetScenarioData()
        {
            return this.m_data;
        }

        public void Initialize()
        {
            this.CreateNpcNameList();
            this.CreateBgNameList();
        }

        public void SaveData()
        {
            // FileMode.Create truncates an existing file, so each save replaces the whole
            // document.
            using (var fs = new FileStream(this.m_filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
            {
                var xmlNS = new XmlSerializerNamespaces();
                // An empty prefix and namespace stop the serializer from adding the xsi and xsd
                // namespace declarations to the root.
                xmlNS.Add(string.Empty, string.Empty);

                var serializer = new XmlSerializer(typeof(ScenarioDatasInTool));
                serializer.Serialize(sw, this.m_data, xmlNS);
            }

            Debug.Log("저장완료");
            Debug.Log(this.m_filePath);
        }

        public bool LoadData()
        {
            // Any exception makes the load return false and leaves the previous m_data in place,
            // for example a missing file, malformed XML or an attribute naming no enum value.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ScenarioDatasInTool));
                // DTDs are refused and no external resources are resolved, so a document carrying
                // a DTD throws and ends as a failed load.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

                using (FileStream fileStream = new FileStream(this.m_filePath, FileMode.Open))
                using (XmlReader xmlReader = XmlReader.Create(fileStream, settings))
                {
                    this.m_data = serializer.Deserialize(xmlReader) as ScenarioDatasInTool;
                }
            }
            catch (Exception)
            {
                Debug.Log("불러오기 실패");
                Debug.Log(this.m_filePath + " 파일이 존재하지 않거나, 데이터 형식이 변경 되었습니다.");

                return false;
            }

            Debug.Log("불러오기 성공");
            Debug.Log(this.m_filePath);

            return true;
        }

        public void SetPath()
        {
            this.m_filePath = GameDataPath + SenarioDataFileName;
        }
    
        public void GetNpcImageResourceNames(string npcName, ref List<string> nameList)
        {
            DirectoryInfo di = new DirectoryInfo(NpcImageFolderPath);

            // Both of these values list every image: the name filter becomes empty, and Contains
            // with an empty string is always true.
            if (npcName == "None" || npcName == "NameNPC_999")
            {
                npcName = string.Empty;
            }
            else
            {
                // Example: "NameNPC_12" becomes "12", which then matches any PNG whose file name
                // contains 12.
                npcName = npcName.Replace("NameNPC_", string.Empty);
            }

            // Results are appended to the caller's list, led by a "None" entry; only the top
            // folder is scanned, not its subfolders.
            nameList.Add("None");
            foreach (var fi in di.GetFiles())
            {
                if (fi.Extension == ".png" && fi.Name.Contains(npcName))
                {
                    var name = fi.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }

                    nameList.Add(Path.GetFileNameWithoutExtension(name));
                }
            }
        }

        public ScenarioSceneDataInTool GetNextSceneData(ScenarioDataInTool scenarioData, ScenarioSceneDataInTool curSceneData)
        {
            if (scenarioData == null || scenarioData.ListDatas == null)
            {
                return null;
            }

            // The flag records that the current scene was just passed, so the next element is
            // returned. Example: with Ids 4, 7, 9 and current 7 the scene with Id 9 comes back,
            // while current 9 or an absent Id gives null. With duplicate Ids the first match wins.
            bool isSucceed = false;
            foreach (var data in scenarioData.ListDatas)
            {
                if (isSucceed)
                {
                    return data;
                }

                if (data.Id == curSceneData.Id)
                {
                    isSucceed = true;
                }
            }

            return null;
        }

        /// <summary>
        /// The list is "None" followed by every StringID name containing the NPC name prefix, in
        /// the order Enum.GetNames gives, which is by underlying value.
        /// </summary>
        private void CreateNpcNameList()
        {
            this.m_npcNameList.Add("None");
            foreach (var name in Enum.GetNames(typeof(StringID)))
            {
                if (name.Contains("NameNPC_"))
                {
                    this.m_npcNameList.Add(name);
                }
            }
        }

        private void CreateBgNameList()
        {
            DirectoryInfo di = new DirectoryInfo(BgFileFolderPath);
			
            this.m_bgNameList.Add("None");
            this.FindResourceNames(di, ref this.m_bgNameList);
        }

        private void FindResourceNames(DirectoryInfo directoryInfo, ref List<string> nameList)
        {
            // A missing folder adds nothing but leaves the caller's "None" entry.
            if (!directoryInfo.Exists) return;
            // The search is depth first: a folder's PNG names, without extension, come before
            // those of its subfolders, and a name found in two folders is listed twice.
            foreach (var fi in directoryInfo.GetFiles())
            {
                if (fi.Extension == ".png")
                {
                    var name = fi.Name;
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }

                    nameList.Add(Path.GetFileNameWithoutExtension(name));
                }
            }

            foreach (var di in directoryInfo.GetDirectories())
            {
                this.FindResourceNames(di, ref nameList);
            }
        }
    }

    /// <summary>
    /// This is the root of the XML file; each scenario is written as a repeated
    /// ScenarioCutSceneData element directly under it, with no wrapper element.
    /// </summary>
    [Serializable]
    [XmlRoot("ScenarioCutSceneDatas")]
    public class ScenarioDatasInTool
    {
        [XmlElement("ScenarioCutSceneData")]
        public List<ScenarioDataInTool> ListDatas = new List<ScenarioDataInTool>();
    }

    [Serializable]
    [XmlRoot("ScenarioCutSceneData")]
    public class ScenarioDataInTool
    {
        /// <summary>
        /// Id and Desc are attributes on each scenario element, which is followed by its SceneData
        /// elements.
        /// </summary>
        [XmlAttribute("Id")]
        public int Id;

        [XmlAttribute("Desc")]
        public string Desc;

        [XmlElement("SceneData")]
        public List<ScenarioSceneDataInTool> ListDatas = new List<ScenarioSceneDataInTool>();
    }

    [Serializable]
    public class ScenarioSceneDataInTool
    {
        [XmlAttribute("Id")]
        public int Id;

        [XmlAttribute("BgImage")]
        public string BgImage;

        /// <summary>
        /// The XML attribute goes through this string property. Saving writes the enum name, and
        /// loading parses it with Enum.Parse, which throws on unknown or differently cased names
        /// and so makes LoadData fail.
        /// </summary>
        [XmlAttribute("BgEffect")]
        public string SetBgEffect
        {
            get { return this.BgEffect.ToString(); }
            set { this.BgEffect = (BgEffect)Enum.Parse(typeof(BgEffect), value); }
        }

        [XmlIgnore]
        public BgEffect BgEffect;

        [XmlElement("EventData")]
        public List<ScenarioEventDatainTool> ListDatas = new List<ScenarioEventDatainTool>();
    }
    
    [Serializable]
    public class ScenarioEventDatainTool
    {
        [XmlAttribute("Id")]
        public int Id;

        /// <summary>
        /// As with the scene's effect, each enum field of an event is stored as its name through a
        /// string property, and the enum field itself is kept out of the XML.
        /// </summary>
        [XmlAttribute("NpcName")]
        public string SetNpcName
        {
            get { return this.NpcName.ToString(); }
            set { this.NpcName = (StringID)Enum.Parse(typeof(StringID), value); }
        }

        [XmlIgnore]
        public StringID NpcName;

        [XmlAttribute("NamePosType")]
        public string SetNamePosType
        {
            get { return this.NamePosType.ToString(); }
            set { this.NamePosType = (ScenearioPosType)Enum.Parse(typeof(ScenearioPosType), value); }
        }

        [XmlIgnore]
        public ScenearioPosType NamePosType;

        [XmlAttribute("NpcImage")]
        public string NpcImage;

        [XmlAttribute("NpcPosType")]
        public string SetNpcPosType
        {
            get { return this.NpcPosType.ToString(); }
            set { this.NpcPosType = (ScenearioPosType)Enum.Parse(typeof(ScenearioPosType), value); }
        }

        [XmlIgnore]
        public ScenearioPosType NpcPosType;
        
        [XmlAttribute("NpcEffect")]
        public string SetNpcEffect
        {
            get { return this.NpcEffect.ToString(); }
            set { this.NpcEffect = (NpcEffect)Enum.Parse(typeof(NpcEffect), value); }
        }

        [XmlIgnore]
        public NpcEffect NpcEffect;

        [XmlAttribute("Speach")]
        public string SetSpeach
		{
            get { return this.Speach.ToString(); }
            set { this.Speach = (StringID)Enum.Parse(typeof(StringID), value); }
        }

        [XmlIgnore]
        public StringID Speach;

        [XmlAttribute("IsDesc")]
        public bool IsDesc;

        [XmlAttribute("IsAlphaEventOnEnd")]
        public bool IsAlphaEventOnEnd;

        [XmlAttribute("IsBoss")]
        public bool IsBoss;
    }
}
