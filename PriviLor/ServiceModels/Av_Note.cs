/*
 * Holds one client note as it is stored and sent. Each type code is nullable and keeps its
 * description text beside it, and the note text is free text.
 */
using System;

namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A note about a client; NoteType 5 marks lab and scan results.
    /// </summary>
    public class Av_Note : BaseModel
    {
        public int ClientID { get; set; }

        public int ClientRowID { get; set; }

        public int PregID { get; set; }

        public int? NoteType { get; set; }

        public string NoteTypeDescription { get; set; }

        public int? ContactNoteType { get; set; }

        public string ContactNoteTypeDescription { get; set; }

        /// <summary>
        /// Date and time are separate nullable fields, so a note can have a date without a time.
        /// </summary>
        public DateTime? NoteDate { get; set; }

        public TimeSpan? NoteTime { get; set; }

        public string LabTestName { get; set; }

        public string Note { get; set; }

        public bool Local { get; set; }
    }
}
