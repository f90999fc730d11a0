/*
 * The start of the game, on the scene object named "ProjectRoot". Start sets the application
 * details (version 1.0.0, cheats as the EnableCheat field, off by default), opens the save
 * database (creating it from the embedded GameData.sql script when absent), creates the services
 * and registers them in SC, initialises the world pool and hands over to ViewManager: loading
 * screen, the HUD's parent views, then Init with the version of the previous launch. Every frame
 * the back key goes to ViewManager. ResetGame deletes the save and the preferences, empties SC and
 * destroys the scene so that the host loads it again, as a fresh install would start.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Analytics;
using Melsatra;
using Melsatra.AdsService;
using Melsatra.Data;
using QUARENEX.Managers;
using QUARENEX.Services;
using SQLite4Unity3d;
using Stores;
using UnityEngine;

namespace QUARENEX
{
    public class ProjectRoot : MonoBehaviour
    {
        public ViewManager ViewManager;
        public WorldPoolManager WorldPoolManager;
        public UpdateManager UpdateManager;
        public bool EnableCheat;

        public static string SavePath
        {
            get { return Path.Combine(Application.persistentDataPath, "save.db"); }
        }

        private void Start()
        {
            ProjectApplicationDetails.CurrentDetails = new ProjectApplicationDetails
            {
                IosInfo = { ApplicationName = "QUARENEX" },
                SkinName = "Default",
                ApplicationVersion = "1.0.0",
                EnableCheat = EnableCheat,
                DefaultAdZoneKey = "DefaultZone"
            };
            OpenDatabase();

            var userService = new UserService();
            userService.Init();
            SC.RegisterSingleton(userService);
            SC.RegisterSingleton(ViewManager);
            SC.RegisterSingleton(new SoundManager());
            SC.RegisterSingleton(UpdateManager);
            SC.RegisterSingleton(WorldPoolManager);
            SC.RegisterSingleton<IAdsService>(new AdsService());
            SC.RegisterSingleton(new QUARENEXFacebookService());
            SC.RegisterSingleton(new AppsFlyerService());
            SC.RegisterSingleton(new ServerMailService());
            SC.RegisterSingleton(new SocialService());

            WorldPoolManager.Init();
            ViewManager.InitLoadingScreen();
            ViewManager.ShowSpawnPoolParentViews();
            ViewManager.Init(ParseVersion(userService.UserData.LaunchVersion));
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ViewManager.OnBackButtonClick();
            }
        }

        public void ResetGame()
        {
            IDataAccessObjectExtensionMethods.Connection.Close();
            IDataAccessObjectExtensionMethods.Connection = null;
            File.Delete(SavePath);
            PlayerPrefs.DeleteAll();
            SC.Clear();

            var root = transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            Destroy(root.gameObject);
        }

        private static void OpenDatabase()
        {
            bool exists = File.Exists(SavePath);
            Directory.CreateDirectory(Application.persistentDataPath);
            var connection = new SQLiteConnection(SavePath);
            if (!exists)
            {
                using (var stream = typeof(ProjectRoot).Assembly.GetManifestResourceStream("GameData.sql"))
                using (var reader = new StreamReader(stream))
                {
                    connection.Execute(reader.ReadToEnd());
                }
            }
            IDataAccessObjectExtensionMethods.Connection = connection;
        }

        /// "1.2.3" gives [1, 2, 3]; no version recorded gives an empty list.
        private static IList<int> ParseVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                return new List<int>();
            }
            return version.Split('.').Select(x => int.TryParse(x, out var n) ? n : 0).ToList();
        }
    }
}
