/*
 * Static lookup lists shared app-wide: sixteen position codes, and selection items for note types
 * and contact note types.
 */
using PriviLor.ClientModels;
using System.Collections.Generic;

namespace PriviLor
{
    public static class Library
    {
        /// <summary>
        /// Mutable static list, so a change made through it by any caller is seen by every other
        /// reader.
        /// </summary>
        public static List<string> Positions = new List<string>()
        {
            "LOA",
            "LOL",
            "LOP",
            "LSA",
            "LSL",
            "LSP",
            "OA",
            "OP",
            "ROA",
            "ROL",
            "ROP",
            "RSA",
            "RSL",
            "RSP",
            "Obliq",
            "Trans"
        };

        /// <summary>
        /// The two ints of an entry differ for three of these four, so callers must not treat one
        /// as the other.
        /// </summary>
        public static List<SelectionItemModel> NoteTypes = new List<SelectionItemModel>()
        {
            new SelectionItemModel(1, "Labour & Birth", 2),
            new SelectionItemModel(2, "Antenatal", 1),
            new SelectionItemModel(3, "Postnatal", 3),
            new SelectionItemModel(4, "Baby", 6)
        };
        public static List<SelectionItemModel> ContactNoteTypes = new List<SelectionItemModel>()
        {
            new SelectionItemModel(1, "Phonecall", 1),
            new SelectionItemModel(2, "Text", 2),
            new SelectionItemModel(3, "Private", 3)
        };
    }
}
