/*
 * Holds one care plan topic for a client's pregnancy. Setting the discussed date or the comments
 * raises change notifications for the value and for its display text.
 */
using Newtonsoft.Json;
using SQLite;
using System;

namespace PriviLor.ServiceModels
{
    public class Av_CarePlan : BaseModel
    {
        public int ID { get; set; }

        public int PregID { get; set; }

        public int ClientID { get; set; }
        
        /// <summary>
        /// Stored in the table but not sent in JSON.
        /// </summary>
        [JsonIgnore]
        public int ClientRowID { get; set; }

        public int CPTopic { get; set; }

        public int Module { get; set; }

        public string Description { get; set; }

        public bool Local { get; set; }

        private DateTime? _dateDiscussed;
        public DateTime? DateDiscussed
        {
            get
            {
                return _dateDiscussed;
            }
            // DateDiscussedText is derived from this value, so both notifications are raised to
            // refresh bound views.
            set
            {
                _dateDiscussed = value;
                NotifyPropertyChanged(nameof(DateDiscussed));
                NotifyPropertyChanged(nameof(DateDiscussedText));
            }
        }

        [JsonIgnore]
        [Ignore]
        public string DateDiscussedText
        {
            get
            {
                if (!DateDiscussed.HasValue)
                    return string.Empty;

                return DateDiscussed.Value.ToString("dd/MM/yyyy");
            }
        }

        private string _comments;
        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                _comments = value;
                NotifyPropertyChanged(nameof(Comments));
                NotifyPropertyChanged(nameof(CommentsText));
            }
        }

        [JsonIgnore]
        [Ignore]
        public string CommentsText
        {
            get
            {
                if (Comments == null)
                    return string.Empty;

                return Comments;
            }
        }
    }
}
