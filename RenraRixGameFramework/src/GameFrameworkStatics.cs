using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Drawing.Imaging;
using System.Drawing;
using RenraRix.GameFramework.Sys;

namespace RenraRix.GameFramework
{
    /// <summary>
    /// Process-wide settings and shared objects. GameAssembly, Name_space and Systemsettings must
    /// be set before any resource or path method is called, since those methods read them without
    /// checks.
    /// </summary>
    public class GameFrameworkStatics
    {

        #region "Properties"

        /// <summary>
        /// Created lazily by the first get or set. Keys use the default string comparer, so names
        /// are case-sensitive.
        /// </summary>
        private static Dictionary<string, object> _gameObjects;

        /// <summary>
        /// The name-space of your Game
        /// </summary>
        private static string _namespace;
        public static string Name_space
        {
            get { return _namespace; }
            set { _namespace = value; }
        }

        /// <summary>
        /// The Assembly of the game which will be used to read data
        /// </summary>
        private static Assembly _gameassembly;
        public static Assembly GameAssembly
        {
            get { return _gameassembly; }
            set { _gameassembly = value; }
        }

        private static ImageAttributes _gameimageAttributes;
        public static ImageAttributes GameImageAttributes
        {
            get { return _gameimageAttributes; }
            set { _gameimageAttributes = value; }
        }
        private static Color _imageattributeColor;
        public static Color ImageAttributesColor
        {
            get { return _imageattributeColor; }
            set { _imageattributeColor = value; }
        }

        /// <summary>
        /// The Highscores for your game
        /// </summary>
        private static Highscores _highscores;
        public static Highscores Gamehighscores
        {
            get { return _highscores; }
            set { _highscores = value; }
        }

        private static SystemSettings _systemsettings;
        public static SystemSettings Systemsettings
        {
            get { return GameFrameworkStatics._systemsettings; }
            set { GameFrameworkStatics._systemsettings = value; }
        }

        private static bool _debugmode;
        public static bool DebugMode
        {
            get { return GameFrameworkStatics._debugmode; }
            set { GameFrameworkStatics._debugmode = value; }
        }

        private static Score _score;
        public static Score Gamescore
        {
            get { return GameFrameworkStatics._score; }
            set { GameFrameworkStatics._score = value; }
        }

        public static SoundVolumes Soundvolume
        {
            get
            {
                return RenraRix.GameFramework.Sys.Sound.Volume;
                
            }
            set {RenraRix.GameFramework.Sys.Sound.Volume = value;}
        }

        private static int _levels;
        public static int Levels
        {
            get { return _levels; }
            set { _levels = value; }
        }

        private static Rectangle _clientrectangle;
        public static Rectangle ClientRectangle
        {
            get { return GameFrameworkStatics._clientrectangle; }
            set { GameFrameworkStatics._clientrectangle = value; }
        }
        
        
        #endregion

        #region Methods

        /// <summary>
        /// Gets a GameObject by its name
        /// </summary>
        /// <param name="name">The name of the object</param>
        /// <returns>The GameObject</returns>
        public static object GetGameObject(string name)
        {
            // The lookup also creates the dictionary, so asking before any SetGameObject returns
            // null rather than throwing.
            if (_gameObjects == null)
                _gameObjects = new Dictionary<string, object>();
            if (_gameObjects.ContainsKey(name))
                return _gameObjects[name];
            return null;
        }

        /// <summary>
        /// Sets a GameObject
        /// </summary>
        /// <param name="name">The name of the object</param>
        /// <param name="o">The object</param>
        public static void SetGameObject(string name, object o)
        {
            if (_gameObjects == null)
                _gameObjects = new Dictionary<string, object>();
            // Assigning through the indexer replaces an existing entry of the same name instead of
            // throwing as Add would.
            _gameObjects[name] = o;
        }

        /// <summary>
        /// Gets stream to embedded resource
        /// </summary>
        /// <param name="path">The path of the embedded resource</param>
        /// <returns>A stream to the resource</returns>
        public static Stream GetStream(string path)
        {
           
      
            // Manifest resource names are dot-separated: Name_space "Game" with path
            // "Images.a.png" gives "Game.App_data.Images.a.png". GetManifestResourceStream returns
            // null when no resource has that name.
            path = Name_space + ".App_data." + path;
            return GameAssembly.GetManifestResourceStream(path);
        }


        /// <summary>
        /// Gets a embedded Bitmap
        /// </summary>
        /// <param name="imagepath">Path to the bitmap</param>
        /// <returns>A bitmap</returns>
        public static Bitmap GetEmbeddedBitmap(string imagepath)
        {
             // The resolution enum name is joined with no separator, so imagepath must start with
             // a dot: WVGA and ".ship.png" give "Images.WVGA.ship.png".
             imagepath = "Images." + Systemsettings.GameDeviceResoltuion + imagepath;
           
                // If the resource is missing, GetStream returns null, and the Bitmap constructor
                // throws on it.
                return new Bitmap(GetStream(imagepath));
         
        }

        /// <summary>
        /// Gets the content of a file
        /// </summary>
        /// <param name="path">The path to the file</param>
        /// <returns>A stream to the file</returns>
        public static Stream GetContentStream(string path)
        {
            path = GetContentPath() + path;
            return GameAssembly.GetManifestResourceStream(path);
            
        }
        /// <summary>
        /// Gets the the path to the apps_data directory
        /// </summary>
        /// <returns>A path</returns>
        public static string GetContentPath()
        {
            // Strips the module file name from its full path to leave its folder, then appends
            // App_data\. For example, "\Game\Game.exe" becomes "\Game\App_data\". The ".exe"
            // replace also removes that text anywhere else in the path.
            return GameAssembly.ManifestModule.FullyQualifiedName.Replace(GameAssembly.ManifestModule.Name, "").Replace(".exe", "") + @"App_data\";
        }

        /// <summary>
        /// Gets the path to the App_Data directory
        /// </summary>
        /// <returns></returns>
        public static string GetPath()
        {
            // Builds a resource-name prefix from the module name: "Game.exe" gives
            // "Game.App_data.".
            return GameAssembly.ManifestModule.Assembly.ManifestModule.Name.Replace(".exe", "") + ".App_data.";
        }




        /// <summary>
        /// Gets a content bitmap. First from assemleb when not found the app_data dir.
        /// </summary>
        /// <param name="filepath">The path to the file</param>
        /// <returns>A bitmap</returns>
        public static Bitmap GetContentBitmap(string filepath)
        {

            Bitmap bmp;
            try
            {
                // This is a file-system path under App_data\Images\ followed directly by the
                // resolution name. The embedded resource has the same name with dots for the
                // backslashes, as GetEmbeddedBitmap names it: "\Keyboard\a.gif" gives
                // Images.WVGA.Keyboard.a.gif.
                string path = GetContentPath() + @"Images\" + Systemsettings.GameDeviceResoltuion + filepath;

                Stream file = GetStream("Images." + Systemsettings.GameDeviceResoltuion + filepath.Replace('\\', '.'));
                if (file == null)
                {
                    file = File.OpenRead(path);
                }
                bmp = new Bitmap(file);
            }
            catch (Exception e)
            {
                throw e;
            }
            return bmp;
            
        }
        #endregion

    }
}
