/*
 * Reads maze layouts from JSON text, both Resources assets and files under the persistent data
 * path, into one in-memory list keyed by terrain type and level id. Awake builds the list, then
 * asks LabyrinthLevelManager to check for new levels and rescans the persistent folder when it
 * reports some. Each accepted layout is given the Daldedor entries drawn for its terrain's
 * environment. GetBoardLayout(levelType) hands out layouts per terrain in ascending id order,
 * remembering the last id served and wrapping back to the lowest.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;

namespace WelreVik {
    /// <summary>
    /// Loads every bundled maze layout and every level downloaded earlier once at startup, adds
    /// levels once they are downloaded, and gives out layouts per terrain type in rotation.
    /// </summary>
    public class LabyrinthData : Singleton<LabyrinthData> {
        /// <summary>
        /// Folder relative to Resources that holds the bundled level JSON.
        /// </summary>
        const string _labyrinthyDataFilePath = @"Data/Labyrinth/";
        /// <summary>
        /// Appended to Application.persistentDataPath; the leading slash is what joins the two into
        /// a path.
        /// </summary>
        const string _persistenDataSubPath = @"/Labyrinth/";

        List<BoardLayout> _BoardLayouts = new List<BoardLayout>();
        /// <summary>
        /// Last level id handed out per terrain; a missing key means none yet and is treated as id
        /// 0.
        /// </summary>
        Dictionary<LevelType, int> _LastPlayLevels = new Dictionary<LevelType, int>();

        protected LabyrinthData() { }

        void Awake() {
            // Until this returns the list is empty, and GetBoardLayout(levelType) throws for every
            // terrain.
            CreateBoardLayoutList();
            // Levels the manager downloads join the list once its downloads end.
            LabyrinthLevelManager.Instance.CheckIfNewAsync(10f, isNew => { if (isNew) AddBoardLayouts(LoadDownloadedLevels()); });
        }

        void CreateBoardLayoutList() {
            TextAsset[] resources = Resources.LoadAll<TextAsset>(_labyrinthyDataFilePath);
            Debug.LogFormat("LabyrinthData.CreateBoardLayoutList() -> resources.Count: {0}", resources.Count());

            AddBoardLayouts(resources.Concat(LoadDownloadedLevels()));
            Debug.LogFormat("LabyrinthData.CreateFileList() -> _BoardLayouts.Count: {0}", _BoardLayouts.Count);
        }

        void AddBoardLayouts(IEnumerable<TextAsset> resources) {
            foreach (TextAsset textAsset in resources) {
                JSONNode jsonNode = LoadData(textAsset);
                
                BoardLayout boardLayout = BoardLayout.FromJSON(jsonNode);
                // Files that parse as JSON but yield no layout are skipped silently, and so is a
                // level whose terrain and id are already listed (a bundled one, read first, or a
                // download read before); unparseable JSON throws in LoadData and stops the whole load.
                if (boardLayout != null && GetBoardLayout(boardLayout.LevelType, boardLayout.LevelId) == null) {
                    Debug.LogFormat("LabyrinthData.CreateBoardLayoutList() -> processing boardLayout: {0} - {1} - {2}", boardLayout.LevelName, boardLayout.LevelId, boardLayout.LevelType);
                    // Reset runs once for each accepted layout, right before its draw of six
                    // Daldedors for the matching environment; the loop below copies however many
                    // come back.
                    Singleton<DaldedorQuizData>.Instance.Reset();
                    var boardDaldedors = Singleton<DaldedorQuizData>.Instance.GetRandomDaldedor(6, GetDaldedorEnvironment(boardLayout.LevelType));
                    for (int p = 0; p < boardDaldedors.Count; p++) {
                        boardLayout.DaldedorData.Add(boardDaldedors[p]);
                    }
                    _BoardLayouts.Add(boardLayout);
                }
            }
        }

        /// <summary>
        /// Level files that LabyrinthLevelManager saved under the persistent data path.
        /// </summary>
        IEnumerable<TextAsset> LoadDownloadedLevels() {
            string path = Application.persistentDataPath + _persistenDataSubPath;
            if (!Directory.Exists(path)) {
                // A missing folder yields no levels, and an empty array keeps the callers' Concat
                // and foreach working.
                return new TextAsset[0];
            }
            // Sorting by full path makes the load order, and so which duplicate is kept,
            // independent of the file system's listing order; ToList reads every file now rather
            // than lazily.
            return Directory.GetFiles(path).OrderBy(f => f).Select(f => new TextAsset(File.ReadAllText(f))).ToList();
        }

        public BoardLayout GetBoardLayout(LevelType levelType) {
            Debug.LogFormat("LabyrinthData.GetBoardLayout() -> _BoardLayouts.Count: {0}", _BoardLayouts.Count);
            // GetNextLevel relies on this ascending id order to find the next higher id.
            var typeBoardLayouts = _BoardLayouts.Where(l => l.LevelType == levelType).OrderBy(l => l.LevelId).ToList();
            Debug.LogFormat("LabyrinthData.GetBoardLayout() -> typeBoardLayouts.Count: {0}", typeBoardLayouts.Count);

            BoardLayout _selectedBoardLayout = GetNextLevel(typeBoardLayouts, levelType);

            return _selectedBoardLayout;
        }

        public BoardLayout GetBoardLayout(LevelType levelType, int levelId) {            
            return _BoardLayouts.FirstOrDefault(l => l.LevelType == levelType && l.LevelId == levelId);
        }

        public List<BoardLayout> GetAllBoardLayouts() {
            // Returns the live list, not a copy, so callers that modify it change what later
            // lookups see.
            return _BoardLayouts;
        }

        DaldedorData.DaldedorEnvironment GetDaldedorEnvironment(LevelType levelType) {
            if (levelType == LevelType.Grass) {
                return DaldedorData.DaldedorEnvironment.Grass;
            } else if (levelType == LevelType.Rock) {
                return DaldedorData.DaldedorEnvironment.Rock;
            } else if (levelType == LevelType.Water) {
                return DaldedorData.DaldedorEnvironment.Water;
            }
            // Any other terrain falls back to Grass.
            return DaldedorData.DaldedorEnvironment.Grass;
        }

        BoardLayout GetNextLevel(List<BoardLayout> typeBoardLayouts, LevelType levelType) {
            // An empty terrain list throws, so GetBoardLayout(levelType) never returns null.
            if (typeBoardLayouts.Count() < 1) {
                throw new System.ArgumentNullException("No valid levels for " + levelType.ToString());
            }
            int lastLevelId = 0;

            if (_LastPlayLevels.ContainsKey(levelType)) {
                lastLevelId = _LastPlayLevels[levelType];
            } else {
                lastLevelId = 0;
            }
            
            // With ids 1, 3, 5 and a last id of 3 this picks 5; after 5 nothing is greater, so the
            // fallback takes id 1 and the rotation wraps.
            BoardLayout selectedBoardLayout = typeBoardLayouts.FirstOrDefault(l => l.LevelId > lastLevelId);
            if (selectedBoardLayout == null) {
                selectedBoardLayout = typeBoardLayouts.First();
            }
            // Storing the id rather than an index keeps the rotation in step when downloads add
            // layouts between calls.
            _LastPlayLevels[levelType] = selectedBoardLayout.LevelId;            

            return selectedBoardLayout;
        }

        JSONNode LoadData(TextAsset resource) {
            JSONNode jsonNode = JSON.Parse(resource.text);
            if (jsonNode == null) {
                throw new UnityException("Unable to parse labyrinth data");
            }
            return jsonNode;
        }
    }
}
