/*
 * Reads one placed labyrinth block from a SimpleJSON node. The Type string picks a subclass, the
 * switch fills that subclass's own keys, and then the shared type and position are set. An unknown
 * type gives null. Barrier and floor-accent blocks load their prefab from Resources by name.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace WelreVik {
    public enum BlockType { Barrier, Moving, MovingDeath, Transport, Warp, Pitfall, Spike, IntervalBarrier, Start, FloorAccent }

    public enum BarrierBlockType { Hedge, Boulder, Coral, DockLogOneByOne, DockRopeOneByOne }

    /// <summary>
    /// One placed block of a layout; Position is in grid cells (x, z) with a raw height (y).
    /// </summary>
    public class Block {
        /// <summary>
        /// Always equals the parsed Type key, so it matches the subclass FromJSON chose.
        /// </summary>
        public BlockType Type;
        public Vector3 Position;

        /// <summary>
        /// Null for an unknown block type, so the layout skips it.
        /// </summary>
        public static Block FromJSON(JSONNode node) {
            BlockType type;
            // Enum.TryParse is case-sensitive here, so only names spelled exactly as in BlockType
            // are accepted.
            if (!Enum.TryParse((string)node["Type"], out type)) {
                return null;
            }
            Block block;
            switch (type) {
                case BlockType.Barrier:
                    // Size falls back to Vector3.one when the node has no Size.
                    block = new BarrierBlock { BlockType = Parse<BarrierBlockType>(node["BlockType"]), Size = node["Size"] == null ? Vector3.one : BoardLayout.ReadVector(node["Size"]) };
                    break;
                case BlockType.Moving:
                    block = new MovingBlock { Destination = BoardLayout.ReadVector(node["Destination"]), Speed = node["Speed"].AsFloat };
                    break;
                case BlockType.MovingDeath:
                    block = new MovingDeathBlock { Destination = BoardLayout.ReadVector(node["Destination"]), Speed = node["Speed"].AsFloat };
                    break;
                case BlockType.Transport:
                    block = new TransportBlock { Destination = BoardLayout.ReadVector(node["Destination"]), Speed = node["Speed"].AsFloat, PauseTime = node["PauseTime"].AsFloat };
                    break;
                case BlockType.Warp:
                    block = new WarpBlock { Destination = BoardLayout.ReadVector(node["Destination"]) };
                    break;
                case BlockType.Pitfall:
                    block = new PitfallBlock();
                    break;
                case BlockType.Spike:
                    block = new SpikeBlock { Interval = node["Interval"].AsFloat, StartDelay = node["StartDelay"].AsFloat };
                    break;
                case BlockType.IntervalBarrier:
                    block = new IntervalBarrierBlock { Interval = node["Interval"].AsFloat };
                    break;
                case BlockType.Start:
                    block = new StartBlock();
                    break;
                // FloorAccent is the only BlockType value left, so it lands here, with its name
                // taken from the Accent key.
                default:
                    block = new FloorAccentBlock { AccentName = node["Accent"] };
                    break;
            }
            // Set after the switch so every subclass gets them the same way.
            block.Type = type;
            block.Position = BoardLayout.ReadVector(node["Position"]);
            return block;
        }

        /// <summary>
        /// When name matches no value, TryParse leaves value at its default, so an unknown barrier
        /// type becomes Hedge, the first BarrierBlockType.
        /// </summary>
        static T Parse<T>(string name) where T : struct {
            T value;
            Enum.TryParse(name, out value);
            return value;
        }
    }

    public class BarrierBlock : Block {
        public BarrierBlockType BlockType;
        public Vector3 Size;

        /// <summary>
        /// The look of the barrier, one prefab per barrier type.
        /// </summary>
        public GameObject GetBarrierBlockPrefab() {
            // A BlockType of Boulder loads Prefabs/Labyrinth/Barriers/Boulder; Resources.Load
            // gives null when that prefab is absent.
            return Resources.Load<GameObject>("Prefabs/Labyrinth/Barriers/" + BlockType);
        }
    }

    public class MovingBlock : Block {
        public Vector3 Destination;
        public float Speed;
    }

    /// <summary>
    /// MovingDeathBlock and TransportBlock inherit Destination and Speed, and FromJSON fills those
    /// fields in each of their cases.
    /// </summary>
    public class MovingDeathBlock : MovingBlock { }

    public class TransportBlock : MovingBlock {
        public float PauseTime;
    }

    public class WarpBlock : Block {
        public Vector3 Destination;
    }

    public class PitfallBlock : Block { }

    public class SpikeBlock : Block {
        public float Interval;
        public float StartDelay;
    }

    public class IntervalBarrierBlock : Block {
        public float Interval;
    }

    public class StartBlock : Block { }

    public class FloorAccentBlock : Block {
        public string AccentName;

        public GameObject GetFloorAccentPrefab() {
            // Same lookup as for barriers, under FloorAccents and keyed by AccentName; the result
            // is null when the prefab is missing.
            return Resources.Load<GameObject>("Prefabs/Labyrinth/FloorAccents/" + AccentName);
        }
    }
}
