/*
 * Holds per-character upgrade data: an ordered list of per-level stat increments and prices, the
 * player's saved level and chosen bullet launcher, and CSV import and export of that list.
 * Initialize must run first with a Character whose Player is set, because every preference key is
 * built from Target and Target.Player. It restores the saved launcher and level, sums all entries
 * into the maxima, then replays the first Level entries into the current values. Upgrade and
 * SwitchBulletLauncher each change one saved value and save preferences at once. The static
 * LoadCsv overloads produce entries that can be assigned through ExtensionProperties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using GameFramework.GameStructure.Characters.ObjectModel;
using GameFramework.GameStructure.GameItems.ObjectModel;
using GameFramework.Helper.Utils;
using GameFramework.Preferences;
using GaldaRix.GameStructure.Game.ObjectModel;
using GaldaRix.GameStructure.Launcher.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Characters.ObjectModel
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "Character_x_Extension", menuName = "GaldaRix/Character Extension", order = 61)]
    public class CharacterExtension : GameItemExtension
    {
        /// <summary>
        /// Launcher used when no saved launcher name matches one of the game's launcher items.
        /// </summary>
        [SerializeField] private DefaultBulletLauncher _defaultLauncher; //基础子弹发射器
        /// <summary>
        /// Entry i holds the increments and price for reaching level i + 1, and the array length is
        /// the maximum level.
        /// </summary>
        [SerializeField] private ExtensionProperty[] _extensionProperties; //扩展属性组

        /// <summary>
        /// 目标对象
        /// </summary>
        public Character Target { get; private set; }

        /// <summary>
        /// 当前生效的子弹发射器
        /// </summary>
        public DefaultBulletLauncher BulletLauncher { get; private set; }

        /// <summary>
        /// 扩展属性组
        /// </summary>
        public ExtensionProperty[] ExtensionProperties
        {
            get { return _extensionProperties; }
            set { _extensionProperties = value; }
        }

        /// <summary>
        /// 最大升级等级
        /// </summary>
        public int MaxLevel { get; private set; }
        /// <summary>
        /// 当前升级等级
        /// </summary>
        public int Level { get; private set; }
        /// <summary>
        /// 最大攻击力数值
        /// </summary>
        public float MaxDamageValue { get; private set; }
        /// <summary>
        /// 最大幸运值数值
        /// </summary>
        public float MaxLuckyValue { get; private set; }
        /// <summary>
        /// 最大移速
        /// </summary>
        public float MaxMovingSpeed { get; private set; }
        /// <summary>
        /// 最大生命值
        /// </summary>
        public float MaxHealth { get; private set; }
        /// <summary>
        /// 当前攻击力等级
        /// </summary>
        public int IndexDamageValue { get; private set; }
        /// <summary>
        /// 当前幸运值等级
        /// </summary>
        public int IndexLuckyValue { get; private set; }
        /// <summary>
        /// 当前移速等级
        /// </summary>
        public int IndexMovingSpeed { get; private set; }
        /// <summary>
        /// 当前生命值等级
        /// </summary>
        public int IndexHealth { get; private set; }

        /// <summary>
        /// 攻击力属性占比(0~1)
        /// </summary>
        public float PercentOfDamageValue
        {
            // Share of the summed maximum reached so far; it is 0 while the maximum is 0, which
            // also avoids dividing by zero.
            get { return MaxDamageValue > 0 ? DamageValue / MaxDamageValue : 0f; }
        }
        /// <summary>
        /// 幸运值属性占比(0~1)
        /// </summary>
        public float PercentOfLuckyValue
        {
            get { return MaxLuckyValue > 0 ? LuckyValue / MaxLuckyValue : 0f; }
        }
        /// <summary>
        /// 移速属性占比(0~1)
        /// </summary>
        public float PercentOfMovingSpeed
        {
            get { return MaxMovingSpeed > 0 ? MovingSpeed / MaxMovingSpeed : 0f; }
        }
        /// <summary>
        /// 生命值属性占比(0~1)
        /// </summary>
        public float PercentOfHealth
        {
            get { return MaxHealth > 0 ? Health / MaxHealth : 0f; }
        }

        /// <summary>
        /// 当前攻击力数值
        /// </summary>
        public float DamageValue { get; private set; }
        /// <summary>
        /// 当前幸运值数值
        /// </summary>
        public float LuckyValue { get; private set; }
        /// <summary>
        /// 当前移速
        /// </summary>
        public float MovingSpeed { get; private set; }
        /// <summary>
        /// 当前生命值
        /// </summary>
        public float Health { get; private set; }

        public void Initialize(Character targetCharacter)
        {
            Target = targetCharacter;
            // With no entries the method returns after setting only Target, so BulletLauncher
            // stays unset and the levels and values keep whatever they held before (0 on a new
            // instance).
            if (_extensionProperties == null || _extensionProperties.Length == 0)
            {
                return;
            }
            if (Target.Player == null)
            {
                Debug.LogError("Can't initialize Character because the Player was not difined.");
                return;
            }

            // Must come before LoadBulletLauncher, which only overwrites BulletLauncher on a name
            // match.
            BulletLauncher = _defaultLauncher;
            LoadBulletLauncher(); //加载指定的子弹发射器

            //加载等级
            Level = PreferencesFactory.GetInt(FullKey("Level"));
            MaxLevel = _extensionProperties.Length;
            // A saved level outside 0 to the entry count, for example 7 with five entries, is
            // clamped (to 5) so later indexing stays in range.
            Level = Mathf.Clamp(Level, 0, MaxLevel);

            //加载属性值
            MaxDamageValue = 0;
            MaxLuckyValue = 0;
            MaxMovingSpeed = 0;
            MaxHealth = 0;
            for (var i = 0; i < _extensionProperties.Length; i++)
            {
                var info = _extensionProperties[i];
                MaxDamageValue += info.DamageValue;
                MaxLuckyValue += info.LuckyValue;
                MaxMovingSpeed += info.MovingSpeed;
                MaxHealth += info.Health;
            }

            //加载数据
            LoadCurrentLevelData();
        }

        /// <summary>
        /// 加载当前等级数据
        /// </summary>
        private void LoadCurrentLevelData()
        {
            // Values are rebuilt from zero on every call, so calling it again after an upgrade
            // does not double-count.
            IndexDamageValue = 0;
            IndexLuckyValue = 0;
            IndexMovingSpeed = 0;
            IndexHealth = 0;
            DamageValue = 0;
            LuckyValue = 0;
            MovingSpeed = 0;
            Health = 0;
            for (var i = 0; i < Level; i++)
            {
                var data = _extensionProperties[i];
                // Each Index counter counts only the levels that raise that stat: with damage
                // increments 5, 0, 10 and Level 2, IndexDamageValue is 1 and DamageValue is 5, so
                // PercentOfDamageValue is 5 / 15.
                if (data.DamageValue > 0)
                {
                    IndexDamageValue++;
                }
                if (data.LuckyValue > 0)
                {
                    IndexLuckyValue++;
                }
                if (data.MovingSpeed > 0)
                {
                    IndexMovingSpeed++;
                }
                if (data.Health > 0)
                {
                    IndexHealth++;
                }

                //叠加升级属性值
                DamageValue += data.DamageValue;
                LuckyValue += data.LuckyValue;
                MovingSpeed += data.MovingSpeed;
                Health += data.Health;
            }
        }

        /// <summary>
        /// 获取下一级 升级所需的价格
        /// </summary>
        public int UpgradePrice
        {
            get
            {
                // Level is both the current level and the index of the next entry, so the price
                // read is for the next upgrade; at the maximum level it returns 0.
                return Level >= 0 && Level < MaxLevel ? _extensionProperties[Level].Price : 0;
            }
        }

        /// <summary>
        /// 升级一级，并重置属性值
        /// </summary>
        public void Upgrade()
        {
            // Checks the player first because FullKey needs Target.Player to build the save key.
            if (Target.Player == null)
            {
                Debug.LogError("Can't upgrate Character because the Player was not difined.");
                return;
            }

            if (Level >= MaxLevel)
            {
                Debug.LogWarning("Already max level.");
                return;
            }
            Level++;
            // The new level is saved before the values are rebuilt, and Save is called right after
            // so the change is stored at once.
            PreferencesFactory.SetInt(FullKey("Level"), Level);
            PreferencesFactory.Save();
            LoadCurrentLevelData();
        }

        #region 更换子弹发射器行为

        /// <summary>
        /// 加载指定的子弹发射器
        /// </summary>
        private void LoadBulletLauncher()
        {
            // The saved value is the JSON form of LauncherProperty, holding the launcher's object
            // name.
            string launcherJson = PreferencesFactory.GetString(FullKey("Launcher"));
            if (!string.IsNullOrEmpty(launcherJson))
            {
                try
                {
                    LauncherProperty info = new LauncherProperty();
                    JsonUtility.FromJsonOverwrite(launcherJson, info);
                    // The launcher is found again by name among the game's launcher items. A
                    // failed or empty parse, or a name not found, leaves the default launcher in
                    // place; parse errors are only logged.
                    foreach (var item in GaldaRixSettings.Instance.LauncherItems)
                    {
                        // If several items share the name, the last match wins because the loop
                        // does not stop early.
                        if (item.Launcher != null && item.Launcher.name == info.Launcher)
                        {
                            BulletLauncher = item.Launcher;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        /// <summary>
        /// 是否与指定的子弹发射器相同
        /// </summary>
        public bool IsSameLauncher(DefaultBulletLauncher original)
        {
            // Compares Unity instance IDs, so a different object with the same name is not the
            // same launcher; returns false while no launcher is set.
            return BulletLauncher != null && BulletLauncher.GetInstanceID() == original.GetInstanceID();
        }

        /// <summary>
        /// 替换子弹发射器行为
        /// </summary>
        public void SwitchBulletLauncher(DefaultBulletLauncher original)
        {
            // Takes effect for this session immediately and is stored for the next
            // LoadBulletLauncher.
            BulletLauncher = original; //替换发射器
            LauncherProperty info = new LauncherProperty();
            // Saved by name: an object reference would hold only for this session.
            info.Launcher = original.name;

            string launcherJson = JsonUtility.ToJson(info);

            //记录发射器
            PreferencesFactory.SetString(FullKey("Launcher"), launcherJson);
            PreferencesFactory.Save();
        }

        #endregion

        #region 数据读写

        private string FullKey(string name)
        {
            // Builds keys as Target.FullKey("Ex") + "." + name, then scopes them with the player's
            // FullKey, so each player and character keeps its own level and launcher.
            return Target.Player.FullKey(string.Format("{0}.{1}", Target.FullKey("Ex"), name));
        }

        /// <summary>
        /// 导出Csv策划表文件
        /// </summary>
        /// <param name="filename">文件路径</param>
        public bool WriteCsv(string filename)
        {
            try
            {
                //写入文件
                StringBuilder str = new StringBuilder();
                // Column order matches what LoadCsv reads: Level, Price, DamageValue, MovingSpeed,
                // LuckyValue, Health.
                str.Append("Level,Price,DamageValue,MovingSpeed,LuckyValue,Health\n");
                for (int i = 0; i < _extensionProperties.Length; i++)
                {
                    var item = _extensionProperties[i];
                    // Level is written 1-based from the array position; it is informational only,
                    // since LoadCsv ignores that column.
                    str.Append(i + 1);
                    str.Append(",");
                    str.Append(item.Price);
                    str.Append(",");
                    str.Append(item.DamageValue);
                    str.Append(",");
                    str.Append(item.MovingSpeed);
                    str.Append(",");
                    str.Append(item.LuckyValue);
                    str.Append(",");
                    str.Append(item.Health);
                    str.Append("\n");
                }
                // Any write error is logged and reported as false rather than thrown.
                FileHelper.WriteSmallFile(filename, str.ToString());
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// 从策划表制作的Csv文件中，加载扩展属性组
        /// </summary>
        /// <param name="filename">文件路径</param>
        /// <returns></returns>
        public static List<ExtensionProperty> LoadCsv(string filename)
        {
            try
            {
                // Reads UTF-8 and detects a byte order mark if present; the reader is closed
                // whether parsing ends or fails.
                using (StreamReader rdr = new StreamReader(filename, Encoding.UTF8, true))
                {
                    return LoadCsv(rdr);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                // null means the file could not be opened or a cell failed to convert, unlike an
                // empty list, which means no valid rows.
                return null;
            }
        }
        /// <summary>
        /// Parses rows from the reader; conversion errors throw from this overload and are only
        /// caught by the file-name overload.
        /// </summary>
        public static List<ExtensionProperty> LoadCsv(TextReader rdr)
        {
            bool isHeader = true;
            List<ExtensionProperty> list = new List<ExtensionProperty>();
            foreach (IList<string> line in FileHelper.LoadCsvFromReader(rdr))
            {
                // Only the first row is treated as a header; its names are not checked, only that
                // it has at least 6 columns, otherwise parsing stops and an empty list is
                // returned.
                if (isHeader)
                {
                    //导入Csv 文件的第一行，是标题分类信息
                    if (line.Count < 6)
                    {
                        Debug.LogWarning("File should contain at least 6 columns(Level,Price,DamageValue,MovingSpeed,LuckyValue,Health).");
                        break;
                    }
                    isHeader = false;
                }
                else
                {
                    //导入Csv 文件的数据行
                    if (line.Count < 6)
                    {
                        // The first short data row ends the import, so rows after it are dropped
                        // rather than skipped.
                        break;
                    }

                    // Column 0 (Level) is ignored; the row order alone decides each entry's level.
                    ExtensionProperty property = new ExtensionProperty()
                    {
                        Price = Convert.ToInt32(line[1]),
                        DamageValue = Convert.ToSingle(line[2]),
                        MovingSpeed = Convert.ToSingle(line[3]),
                        LuckyValue = Convert.ToSingle(line[4]),
                        Health = Convert.ToSingle(line[5])
                    };

                    list.Add(property);
                }
            }
            return list;
        }

        #endregion

        /// <summary>
        /// The field is public so JsonUtility can read and write it.
        /// </summary>
        [Serializable]
        public class LauncherProperty
        {
            public string Launcher;
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Serializable]
        public class ExtensionProperty
        {
            /// <summary>
            /// All four stats are increments added on top of the lower levels, not totals; Price is
            /// the cost of reaching this level.
            /// </summary>
            public float DamageValue;
            public float LuckyValue;
            public float MovingSpeed;
            public float Health;
            public int Price;
        }
    }
}
