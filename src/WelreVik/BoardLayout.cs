using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace WelreVik {
    public enum LevelType { Grass, Rock, Water }

    /// <summary>
    /// One maze level read from a layout file: its board size in cells, its blocks and the cells
    /// where creatures may appear. The creatures themselves are handed in at runtime.
    /// </summary>
    public class BoardLayout {
        public int LevelId;
        public string LevelName;
        public LevelType LevelType;
        public Vector3 BoardSize;
        public List<Block> Blocks = new List<Block>();
        public List<Vector3> DaldedorPositions = new List<Vector3>();
        public List<Daldedor> DaldedorData = new List<Daldedor>();

        int _nextDaldedor;

        /// <summary>
        /// Hands out the assigned creatures in turn, starting over after the last.
        /// </summary>
        public Daldedor GetNextDaldedor() {
            if (DaldedorData.Count == 0) {
                return null;
            }
            Daldedor daldedor = DaldedorData[_nextDaldedor % DaldedorData.Count];
            _nextDaldedor = (_nextDaldedor + 1) % DaldedorData.Count;
            return daldedor;
        }

        /// <summary>
        /// Null when the node is not a layout (no level type, board size or blocks).
        /// </summary>
        public static BoardLayout FromJSON(JSONNode root) {
            LevelType levelType;
            if (root == null || root["Blocks"].AsArray == null || root["BoardSize"].AsArray == null || !Enum.TryParse((string)root["LevelType"], out levelType)) {
                return null;
            }
            var layout = new BoardLayout {
                LevelId = root["LevelId"].AsInt,
                LevelName = root["LevelName"],
                LevelType = levelType,
                BoardSize = ReadVector(root["BoardSize"])
            };
            foreach (JSONNode position in root["DaldedorPositions"].Childs) {
                layout.DaldedorPositions.Add(ReadVector(position));
            }
            foreach (JSONNode blockNode in root["Blocks"].Childs) {
                Block block = Block.FromJSON(blockNode);
                if (block != null) {
                    layout.Blocks.Add(block);
                }
            }
            return layout;
        }

        /// <summary>
        /// A vector is written [x, y, z].
        /// </summary>
        internal static Vector3 ReadVector(JSONNode node) {
            return new Vector3(node[0].AsFloat, node[1].AsFloat, node[2].AsFloat);
        }
    }
}
