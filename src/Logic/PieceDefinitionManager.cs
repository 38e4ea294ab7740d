/*
 * Loads every piece definition once, from the "Pieces" XML content asset, into a dictionary keyed
 * by piece name. The static constructor runs the load the first time the class is used. After
 * that, `Pieces` and `GetPieceDefinition` read that same dictionary.
 */
using System;
using System.Collections.Generic;
using Quasar.ContentPipeline;
using System.Xml.Linq;
using Quasar.Global;

namespace Inflamous.Logic
{
    static class PieceDefinitionManager
    {
        private const String DEFINITIONS_FILE = "Pieces";
        public const String PIECES_DIR = "Pieces/";

        private static Dictionary<String, PieceDefinition> pieces;

        static PieceDefinitionManager()
        {
            LoadPieces();
        }

        /// <summary>
        /// Hands out the live dictionary, so changes made through it are seen by every later
        /// lookup.
        /// </summary>
        public static Dictionary<String, PieceDefinition> Pieces
        {
            get { return pieces; }
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing. A null name still throws, because
        /// `Dictionary.TryGetValue` rejects null keys.
        /// </summary>
        public static PieceDefinition GetPieceDefinition(string name)
        {
            PieceDefinition pd;
            if (pieces.TryGetValue(name, out pd))
            {
                return pd;
            }
            return null;
        }

        private static void LoadPieces()
        {
            pieces = new Dictionary<string, PieceDefinition>();

            XmlSource xs = Engine.ContentManager.Load<XmlSource>(DEFINITIONS_FILE);

            XDocument doc = XDocument.Parse(xs.XmlCode);

            // Each child element of the root becomes one definition, in document order.
            foreach (XElement xe in doc.Root.Elements())
            {
                PieceDefinition pd = PieceDefinition.FromXml(xe);
                // `Add` throws if two elements share a name. That exception surfaces from the
                // static constructor, so the class cannot be used afterwards.
                pieces.Add(pd.Name, pd);
            }
        }
    }
}
