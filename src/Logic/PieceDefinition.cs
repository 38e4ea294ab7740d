/*
 * Describes one kind of level piece: its display name, model path, outline vertices and a flag for
 * whether shots pass through it. `FromXml` builds an instance from one XML element and puts the
 * manager's directory prefix in front of the model name. The fields have getters only, so after
 * `FromXml` returns they can only change through the `Vertices` list, which is handed out
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Quasar.ContentPipeline;
using Quasar.Global;

namespace Inflamous.Logic
{
    class PieceDefinition
    {
        private String model;
        private String name;
        /// <summary>
        /// Starts as an empty list, but `FromXml` replaces it with whatever the attribute parser
        /// returns.
        /// </summary>
        private List<Vector2> vertices = new List<Vector2>();
        private bool shootThrough;

        public String Model
        {
            get { return model; }
        }

        public String Name
        {
            get { return name; }
        }

        public bool ShootThrough
        {
            get { return shootThrough; }
        }


        /// <summary>
        /// Returns the stored list itself, so callers that add or remove points change this
        /// definition's outline.
        /// </summary>
        public List<Vector2> Vertices
        {
            get { return vertices; }
        }

        public PieceDefinition(String name)
        {
            this.name = name;
        }

        public static PieceDefinition FromXml(XElement xe)
        {
            PieceDefinition p = new PieceDefinition(xe.GetXMLAttribute("name"));
            // Using the manager's constant does not run the manager's static constructor, because
            // a C# const is copied in at compile time. For example, a model attribute of "rock"
            // gives "Pieces/rock".
            p.model = PieceDefinitionManager.PIECES_DIR + xe.GetXMLAttribute("model");
            p.vertices = xe.ParseXMLVector2ListAttribute("vertices");
            p.shootThrough = xe.ParseXMLBoolAttribute("shootThrough");

            return p;
        }
    }
}
