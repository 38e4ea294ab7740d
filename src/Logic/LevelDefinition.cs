/*
 * Holds one level's layout as read from an XML element: its size, background scene name and spawn
 * point, plus lists of pieces, victims, sprinklers and their switches, oil patches, gas cans,
 * elevators and their switches. The fields have no setters, so FromXml, which writes them
 * directly, is how an instance gets content; the parameterless constructor leaves every list empty
 * and every value at its default. Each getter hands out the live list, not a copy, so a caller's
 * changes alter the definition itself.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;

using Quasar.ContentPipeline;
using Quasar.Global;
using System.Xml.Linq;
#endregion

namespace Inflamous.Logic
{
    class LevelDefinition
    {
        private List<PieceData> piecesData = new List<PieceData>();
        public List<PieceData> PiecesData
        {
            get { return this.piecesData; }
        }

        private Vector2 levelSize;
        public Vector2 LevelSize
        {
            get { return this.levelSize; }
        }

        private string bgScene;
        public string BackgroundScene
        {
            get { return this.bgScene; }
        }

        private Vector2 spawnPoint;
        public Vector2 SpawnPoint
        {
            get { return this.spawnPoint; }
        }

        private List<VictimData> victims = new List<VictimData>();
        public List<VictimData> Victims
        {
            get { return this.victims; }
        }

        private List<SprinklerData> sprinklers = new List<SprinklerData>();
        public List<SprinklerData> Sprinklers
        {
            get { return this.sprinklers; }
        }

        private List<SprinklerSwitchData> sprinklerSwitchs = new List<SprinklerSwitchData>();
        public List<SprinklerSwitchData> SprinklerSwitchs
        {
            get { return this.sprinklerSwitchs; }
        }

        private List<Vector2> gasCans = new List<Vector2>();
        public List<Vector2> GasCans
        {
            get { return this.gasCans; }
        }

        private List<Vector2> oilPatches = new List<Vector2>();
        public List<Vector2> OilPatchs
        {
            get { return this.oilPatches; }
        }

        private List<ElevatorData> elevators = new List<ElevatorData>();
        public List<ElevatorData> Elevators
        {
            get { return this.elevators; }
        }

        private List<ElevatorSwitchData> elevatorSwitchs = new List<ElevatorSwitchData>();
        public List<ElevatorSwitchData> ElevatorSwitchs
        {
            get { return this.elevatorSwitchs; }
        }

        public LevelDefinition() { }

        /// <summary>
        /// Reads the root's size and bgScene attributes, then each child section in a fixed order.
        /// Pieces, SpawnPoint and Victims are used without a null check, so the element must
        /// contain them. Sprinklers, OilPatches, GasCans and Elevators are optional and leave their
        /// lists empty when absent.
        /// </summary>
        public static LevelDefinition FromXml(XElement xe)
        {
            LevelDefinition def = new LevelDefinition();

            def.levelSize = xe.ParseXMLVector2Attribute("size");
            def.bgScene = xe.GetXMLAttribute("bgScene");

            XElement XPieces = xe.Element("Pieces");
            foreach (XElement XPiece in XPieces.Elements("Piece"))
            {
                PieceData pData = new PieceData();

                // Resolves the piece by its name attribute through PieceDefinitionManager and
                // stores whatever that returns.
                pData.definition = PieceDefinitionManager.GetPieceDefinition(XPiece.GetXMLAttribute("name"));
                pData.position = XPiece.ParseXMLVector2Attribute("position");
                // The rotation attribute counts quarter turns, with 0 passed as the fallback. It
                // is converted to radians as 90 degrees per step times pi/180, so rotation="2"
                // gives about 3.1416.
                pData.rotation = XPiece.ParseXMLFloatAttribute("rotation", 0) * 90f * 0.017453292f;

                def.piecesData.Add(pData);
            }

            XElement XSpawnPoint = xe.Element("SpawnPoint");
            def.spawnPoint = XSpawnPoint.ParseXMLVector2Attribute("position");

            XElement XSprinklers = xe.Element("Sprinklers");
            if (XSprinklers != null)
            {
                // Every Sprinkler child is read before any SprinklerSwitch child, however they are
                // interleaved in the document. Each list keeps document order within its own kind.
                foreach (XElement XSprinkler in XSprinklers.Elements("Sprinkler"))
                {
                    SprinklerData sData = new SprinklerData();

                    sData.position = XSprinkler.ParseXMLVector2Attribute("position");
                    // The switch id is stored as read, and nothing here checks that a switch with
                    // that id exists.
                    sData.switchId = XSprinkler.ParseXMLIntAttribute("switchId");
                    def.sprinklers.Add(sData);
                }

                foreach (XElement XSwitch in XSprinklers.Elements("SprinklerSwitch"))
                {
                    SprinklerSwitchData switchData = new SprinklerSwitchData();

                    switchData.position = XSwitch.ParseXMLVector2Attribute("position");
                    switchData.id = XSwitch.ParseXMLIntAttribute("id");
                    def.sprinklerSwitchs.Add(switchData);
                }
            }
            XElement XOilPatchs = xe.Element("OilPatches");
            if (XOilPatchs != null)
            {
                foreach (XElement XOilPatch in XOilPatchs.Elements("OilPatch"))
                {
                    // Oil patches and gas cans keep only their position, so these lists hold bare
                    // vectors rather than structs.
                    def.oilPatches.Add(XOilPatch.ParseXMLVector2Attribute("position"));
                }
            }

            XElement XGasCans = xe.Element("GasCans");
            if (XGasCans != null)
            {
                foreach (XElement XGasCan in XGasCans.Elements("GasCan"))
                {
                    def.gasCans.Add(XGasCan.ParseXMLVector2Attribute("position"));
                }
            }


            XElement XVictims = xe.Element("Victims");
            foreach (XElement XVictim in XVictims.Elements("Victim"))
            {
                VictimData vData = new VictimData();

                vData.position = XVictim.ParseXMLVector2Attribute("position");
                // Both flags use false as the fallback when the attribute is missing.
                vData.isFireman = XVictim.ParseXMLBoolAttribute("fireman", false);
                vData.isWind = XVictim.ParseXMLBoolAttribute("wind", false);

                def.victims.Add(vData);
            }

            XElement XElevators = xe.Element("Elevators");

            if(XElevators != null)
            {
                foreach (XElement XElevator in XElevators.Elements("Elevator"))
                {
                    ElevatorData eData = new ElevatorData();

                    eData.position = XElevator.ParseXMLVector2Attribute("position");
                    eData.switchId = XElevator.ParseXMLIntAttribute("switchId");
                    // Uses the same quarter-turn-to-radians conversion as piece rotation.
                    eData.rotation = XElevator.ParseXMLFloatAttribute("rotation", 0) * 90f * 0.017453292f;
                    eData.isFireman = XElevator.ParseXMLBoolAttribute("fireman", false);
                    eData.isWind = XElevator.ParseXMLBoolAttribute("wind", false);

                    def.elevators.Add(eData);
                }

                // As with sprinklers, every Elevator is read before any ElevatorSwitch.
                foreach (XElement XSwitch in XElevators.Elements("ElevatorSwitch"))
                {
                    ElevatorSwitchData switchData = new ElevatorSwitchData();

                    switchData.position = XSwitch.ParseXMLVector2Attribute("position");
                    switchData.id = XSwitch.ParseXMLIntAttribute("id");
                    def.elevatorSwitchs.Add(switchData);
                }
            }


            return def;
        }

        /// <summary>
        /// This is a value type, so copying an entry out of PiecesData and changing it leaves the
        /// list unchanged.
        /// </summary>
        public struct PieceData
        {
            public PieceDefinition definition;

            public Vector2 position;
            public float rotation;
        }

        /// <summary>
        /// Holds the victim's placement plus two flags copied straight from the fireman and wind
        /// attributes.
        /// </summary>
        public struct VictimData
        {
            public Vector2 position;

            public bool isFireman;
            public bool isWind;
        }

        /// <summary>
        /// switchId pairs with SprinklerSwitchData.id by value only, and nothing here enforces a
        /// match.
        /// </summary>
        public struct SprinklerData
        {
            public Vector2 position;
            public int switchId;
        }

        public struct SprinklerSwitchData
        {
            public Vector2 position;
            public int id;
        }
        /// <summary>
        /// Combines a sprinkler-style switch link with a piece-style rotation in radians and the
        /// victim flags.
        /// </summary>
        public struct ElevatorData
        {
            public Vector2 position;
            public int switchId;
            public float rotation;
            public bool isFireman;
            public bool isWind;
        }

        public struct ElevatorSwitchData
        {
            public Vector2 position;
            public int id;
        }
    }
}
