/*
 * Loads and saves the single static Setting instance as JSON in data\setting.json under the
 * application startup folder. LoadSetting must run before other code reads setting, which stays
 * null until then. Both methods catch and log every exception instead of throwing.
 */
using QualeTo.Util;
using Serilog;
using System;
using System.Windows.Forms;

namespace SelmeDor.Data
{
    public class SettingData
    {
        private static readonly string settingPath = "\\data\\setting.json";
        public static Setting setting;
        
        public static void LoadSetting()
        {
            try
            {
                setting = JsonUtil.DeserializeFromFile<Setting>(Application.StartupPath + settingPath);              
            }
            catch (Exception e)
            {
                //使用默认配置 并保存配置文件
                setting = new Setting();
                // Any load failure, such as a missing or malformed file, replaces the stored
                // settings with defaults and writes them back.
                SaveSetting();
                Log.Error(e.Message);
            }
        }

        public static void SaveSetting()
        {
            try
            {
                JsonUtil.SerializeToFile(setting, Application.StartupPath + settingPath);
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
        }
    }
}
