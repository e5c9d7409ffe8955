/*
 * Stores per-version asset-bundle sizes and CRCs in an asset created from the editor menu, and
 * totals what a client must download to reach the newest entry. CalculateDifferential walks the
 * versions from newest down to just above the client's version. For each bundle index it takes the
 * size from the newest version where that size is nonzero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ABDM
{
    [CreateAssetMenu(menuName = "AssetBundle/Differential Data")]
    public class ABDifferentialData : ScriptableObject
    {
        public uint appVersion = 100;
        [System.Serializable]
        public class ABDifferential
        {
            [Tooltip("アプリのバージョンではない")]
            public string bundleVersion;
            [Tooltip("Byte表記")]
            public List<uint> bundleSize;
            [Tooltip("差分チェック用CRC")]
            public List<uint> crc;

            public ABDifferential()
            {
                bundleVersion = string.Empty;
                bundleSize = new List<uint>() { 0 };
                crc = new List<uint>() { 0 };
            }
        }
        /// <summary>
        /// Indexed by version number: entry v is version v, and the last entry is the newest.
        /// </summary>
        public List<ABDifferential> DifferentialSize = new List<ABDifferential>();

    }
    public class DifInfo
    {
        /// <summary>
        /// Byte
        /// </summary>
        public List<uint> bundles;
        /// <summary>
        /// Byte
        /// </summary>
        public uint sumSize;
        /// <summary>
        /// ファイル
        /// </summary>
        public uint count;
    }
    public class DifferentialData
    {
        public static DifInfo CalculateDifferential(ABDifferentialData data, int nowVer)
        {
            DifInfo difInfo = new DifInfo();

            int lastVer = data.DifferentialSize.Count - 1;
            // An up-to-date client gets a DifInfo whose bundles list stays null and whose totals
            // are 0. With a single entry, a stored AssetVersion of 0 counts as installed;
            // otherwise nowVer becomes -1 so entry 0 is counted too.
            if (nowVer == lastVer)
            {
                if (nowVer != 0)
                    return difInfo;
                if (PlayerPrefs.HasKey("AssetVersion") && PlayerPrefs.GetInt("AssetVersion") == 0)
                    return difInfo;

                nowVer--;
            }
            else if (nowVer == 0)
            {
                nowVer--;
            }

            difInfo.bundles = new List<uint>();
            for (int i = 0; i <= data.DifferentialSize[lastVer].crc.Count; i++)
            {
                difInfo.bundles.Add(0);
            }
            // Example: lastVer 2 and nowVer 0 (now -1) visit v = 2, 1, 0. If bundle 3 is 0 in v2
            // and 500 in v1, bundles[3] becomes 500 and v0 is ignored for it. Every entry needs at
            // least as many sizes as the newest entry has CRCs.
            for (int v = lastVer; v > nowVer; v--)
            {
                for (int i = 0; i < data.DifferentialSize[lastVer].crc.Count; i++)
                {
                    if (difInfo.bundles[i] == 0 && data.DifferentialSize[v].bundleSize[i] != 0)
                    {
                        difInfo.bundles[i] = data.DifferentialSize[v].bundleSize[i];
                        difInfo.sumSize += difInfo.bundles[i];
                        difInfo.count += 1;
                    }
                }
            }

            return difInfo;
        }

    }
}
