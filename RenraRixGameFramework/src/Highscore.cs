#region NameSpaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Collections;
using System.Security;

#endregion

namespace RenraRix.GameFramework
{
    /// <summary>
    /// This class handles Highscores and reads and saves the highscores to XML
    /// </summary>
    public class Highscores
    {
        #region Fields and properties

        /// <summary>
        /// Full file path under the game's App_data folder, used for both loading and saving.
        /// </summary>
        private string _path;
        /// <summary>
        /// Gets or sets a list of scores
        /// </summary>
        List<Score> _scores;
        public List<Score> Scores
        {
            get { return _scores; }
            set { _scores = value; }
        }

        
        /// <summary>
        /// Gets or sets the Customfieldnames
        /// </summary>
        string[] _customfieldnames;
        /// <summary>
        /// Must not be null when scores are loaded, since every entry's fields are iterated. Each
        /// name becomes an XML element name, so it must be a valid XML name.
        /// </summary>
        public string[] CustomFields
        {
            get { return _customfieldnames; }
            set { _customfieldnames = value; }
        }

        /// <summary>
        /// Gets the XmlDocument
        /// </summary>
        private XmlDocument _highscoresdata;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public Highscores(string filename,string[] customfields)
        {
            CustomFields = customfields;

            _highscoresdata = new XmlDocument();
            _path = GameFrameworkStatics.GetContentPath() + filename; 
            // On first run, writes a file holding only a declaration and an empty Scores root, so
            // the Load below succeeds.
            if(!File.Exists(_path))
            {
                XmlDeclaration decl = _highscoresdata.CreateXmlDeclaration("1.0", null, null);
                _highscoresdata.AppendChild(decl);
                XmlElement element = _highscoresdata.CreateElement("Scores");
                _highscoresdata.AppendChild(element);
                _highscoresdata.Save(_path);
            }
            // Load throws if an existing file is not well-formed XML.
            _highscoresdata.Load(_path);
            ReadScoresFromXML();
        }

        #endregion

        #region Methods

        public void Reload()
        {
            ReadScoresFromXML();
        }

        /// <summary>
        /// Check if the inputted score is new highscore
        /// </summary>
        /// <param name="score">The score as a integer</param>
        /// <returns>True if it is a new highscore</returns>
        public bool CheckHighscore(int score)
        {
            // Default board size is 10.
            int maxscores = 10;

            return CheckHighscore(score, maxscores);
        }

        /// <summary>
        /// Check if the inputted score is new highscore
        /// </summary>
        /// <param name="score">The score as a integer</param>
        /// <returns>True if it is a new highscore</returns>
        public bool CheckHighscore(int score,int maxscores)
        {
            //If player is dead go on but don't show highscores
            if (!(score > 0))
                return false;

            //If player is alive but there are no highscores show highscores
            if (score > 0 && Scores.Count == 0)
                return true;

            //If player is alive try to find position on board or check whether the board is not full
            Scores.Sort();
            // Sort orders scores highest first, so the last entry is the lowest. Any positive
            // score passes while the list holds fewer than maxscores, for example 9 of 10.
            Score lowestscore = Scores[Scores.Count - 1];
            if (score > lowestscore._Score || Scores.Count < maxscores)
            {
                return true;
            }

            return false;
        }

        private void ReadScoresFromXML()
        {
            Scores = new List<Score>(); //A place to store the highscores

            //Iterate through each scrore and add it to the scores list
            XmlNodeList Nodes = _highscoresdata.GetElementsByTagName("Score");

            foreach (XmlNode n in Nodes)
            {
                //Make a new Score instance
                Score newscore = new Score();

                XmlElement element = (XmlElement)n;
                // Each Score element needs _Name, _Score, _Level and _DateTime children; a missing
                // one leaves [0] null and throws. The Parse calls use the current culture, as does
                // the ToString used when saving.
                newscore._Name = element.GetElementsByTagName("_Name")[0].InnerText;
                newscore._Score = int.Parse(element.GetElementsByTagName("_Score")[0].InnerText);
                newscore._Level = int.Parse(element.GetElementsByTagName("_Level")[0].InnerText);
                newscore._DateTime = DateTime.Parse(element.GetElementsByTagName("_DateTime")[0].InnerText);

                foreach (string fieldname in CustomFields)
                {
                    XmlNodeList allnodes = element.GetElementsByTagName(fieldname);

                    // A missing custom field is left unset, so GetCustomField later returns "" for
                    // it.
                    if (allnodes == null || allnodes.Count == 0)
                        continue;
                    string data = allnodes[0].InnerText;
                    newscore.SetCustomField(fieldname, data);
                }

                //Add the score to the highscores
                Scores.Add(newscore);
            }
            //Sorts the highscore
            Scores.Sort();
        }

        /// <summary>
        /// Adds sa new score to the highscores
        /// </summary>
        /// <param name="newscore"></param>
        public void AddScore(Score newscore)
        {
           //Add the newscore to the list of scores, sorted, and keep the best 10 (can be changed in framework)
           Scores.Add(newscore);
           Scores.Sort();
           if(Scores.Count > 10)
             Scores.RemoveRange(10, Scores.Count - 10);

           //Remove everything from the xml document
           _highscoresdata.RemoveAll();

           //Add a new element called Scores to the xml
            XmlNode element = _highscoresdata.CreateElement("Scores");
            // RemoveAll dropped the declaration as well as the root, so only the root is
            // recreated. Later saves have no XML declaration.
            _highscoresdata.AppendChild(element);

            //Add every score from the list of scores to the XML
            foreach (Score score in Scores)
            {
                // The whole list is rewritten on every add, best first.
                _highscoresdata.SelectSingleNode("//Scores").AppendChild(GetScoreXML(score));
            }

           // Overwrites the file at _path.
           _highscoresdata.Save(_path);
        }

        private XmlNode GetScoreXML(Score s)
        {
            // A null score still yields an empty Score element.
            XmlNode container = _highscoresdata.CreateElement("Score");

            if (s == null)
                return container;

            XmlNode _score = _highscoresdata.CreateElement("_Score");
            XmlNode _level = _highscoresdata.CreateElement("_Level");
            XmlNode _name = _highscoresdata.CreateElement("_Name");
            XmlNode _datetime = _highscoresdata.CreateElement("_DateTime");



            // Custom fields are written before the standard fields. Reading looks them up by tag
            // name, so order does not matter there.
            foreach (string s1 in s.GetCustomfields())
            {
                XmlNode field = _highscoresdata.CreateElement(s1);
                field.InnerText = s.GetCustomField(s1);
                container.AppendChild(field);
            }

            _score.InnerText = s._Score.ToString();
            _level.InnerText = s._Level.ToString();
            _name.InnerText = s._Name;
            // DateTime text round-trips only when saved and read under the same culture.
            _datetime.InnerText = s._DateTime.ToString();
            
            
            container.AppendChild(_score);
            container.AppendChild(_level);
            container.AppendChild(_name);
            container.AppendChild(_datetime);

            return container;
        }
        #endregion

    }

    /// <summary>
    /// This class keeps the score and stuff
    /// </summary>
    public class Score : IComparable
    {
        private string _name;
        public string _Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private int _score;
        public int _Score {

            get { return _score; }
            set { _score = value; }

           
        }
        
        private int _level;
        public int _Level
        {
            get { return _level; }
            set { _level = value; }
        }

        private DateTime _dateTime;
        public DateTime _DateTime
        {
            get { return _dateTime; }
            set { _dateTime = value; }
        }

        /// <summary>
        /// Number of lives
        /// </summary>
        int _lives;
        public int Lives
        {
            get { return _lives; }
            set { _lives = value; }
        }


        private Hashtable _customfields; 
        /// <summary>
        /// Creates a new Score instance
        /// </summary>
        public Score()
        {
            // Defaults the timestamp to the moment of creation.
            _dateTime = DateTime.Now;
        }

        public string[] GetCustomfields()
        {
            if (_customfields == null)
                return new string[0];

            
            // Only string keys are returned.
            return _customfields.Keys.OfType<string>().ToArray();
        }

        /// <summary>
        /// Campares this Score to another Score to see if it
        /// is better or lower then the other score
        /// </summary>
        /// <param name="obj">The other Score</param>
        /// <returns>an int that will sort the list</returns>
        int IComparable.CompareTo(object obj)
        {
            // Inverted comparison, so sorting puts higher scores first. A non-Score argument
            // throws InvalidCastException, and equal scores compare as 0 with no tie-break.
            Score s = (Score)obj;

            if (s._Score > _Score)
                return 1;
            else if (s._Score < _Score)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Gets the XML representation for this score
        /// </summary>
        /// <returns>A string</returns>
        public string GetXML()
        {
            string customfields = string.Empty;
            
            if (_customfields != null)
            {
                foreach (DictionaryEntry entry in _customfields)
                {
                    customfields += string.Format("<{0}>{1}</{0}>",entry.Key,SecurityElement.Escape(Convert.ToString(entry.Value)));
                }
            }

            // Field order here (name, score, level, date, custom) differs from GetScoreXML.
            // Readers that look up by tag name do not depend on it.
            string result = 
                @"
                    <Score>
                        <_Name>" + SecurityElement.Escape(_name) + @"</_Name>
                        <_Score>"+_score+ @"</_Score>
                        <_Level>" + _level + @"</_Level>
                        <_DateTime>" + _dateTime + @"</_DateTime>
                        "+customfields+@"
                    </Score>
                    ";

            return result;
        }

        /// <summary>
        /// Sets a custom field for the Score
        /// </summary>
        /// <param name="name">The name of the field</param>
        /// <param name="value">The value of the field</param>
        public void SetCustomField(string name, object value)
        {
            if (_customfields == null)
                _customfields = new Hashtable();
            // Setting an existing name replaces its value.
            _customfields[name] = value;

            
        }

        /// <summary>
        /// Gets a Custom field value
        /// </summary>
        /// <param name="name">The name of the option</param>
        /// <returns>A string</returns>
        public string GetCustomField(string name)
        {
            // A missing table or name gives "" rather than null.
            if (_customfields == null)
                return "";
            if (_customfields.ContainsKey(name))
                return _customfields[name].ToString();
            return "";
        }
    }




}
