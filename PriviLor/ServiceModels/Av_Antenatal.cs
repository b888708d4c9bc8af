/*
 * Holds one antenatal visit record that is stored in a SQLite table, exchanged as JSON and bound
 * to an edit form. Members marked [Ignore] are not table columns and those marked [JsonIgnore] are
 * left out of JSON, so the lookup lists, selections and Is...Empty flags exist only in memory.
 * Each Selected... property resolves its stored key (Movements, Liquor, Posn, LMCForVisit) against
 * a list built fresh from library data. Writing a Selected... property copies the key and its
 * description back and raises change notifications. CalculateMaturity turns the visit date and the
 * client's EDD into a weeks.days string in CalcMaturity.
 */
using PriviLor.DataAccess;
using PriviLor.Shared;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PriviLor.ServiceModels
{
    public class Av_Antenatal : BaseModel
    {
        public int ID { get; set; }

        public int PregID { get; set; }

        public int ClientID { get; set; }

        /// <summary>
        /// Kept as a table column but not sent in JSON.
        /// </summary>
        [JsonIgnore]
        public int ClientRowID { get; set; }

        /// <summary>
        /// IsNZ and IsAU are neither stored nor serialized, so they hold only what is set at
        /// runtime.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool IsNZ { get; set; }

        [Ignore]
        [JsonIgnore]
        public bool IsAU { get; set; }

        public DateTime? ANDate { get; set; }

        /// <summary>
        /// The attribute sits on the private field, so the public ClinMaturity property is still
        /// stored and serialized.
        /// </summary>
        [JsonIgnore]
        private string _clinMaturity;
        public string ClinMaturity
        {
            get { return _clinMaturity; }
            set { _clinMaturity = value; }
        }

        /// <summary>
        /// Fills CalcMaturity by counting from 280 days (40 weeks) at the EDD. It does nothing when
        /// there is no EDD or the EDD equals DateTime.MinValue or MaxValue. ANDate must have a
        /// value whenever an EDD is found, because ANDate.Value is read in both branches.
        /// </summary>
        internal void CalculateMaturity()
        {
            // The EDD comes from a new ClientAccess keyed by ClientID, so ClientID must be set
            // before calling.
            var edd = new ClientAccess().GetEdd(this.ClientID);

            if (edd.HasValue)
            {
                if (edd.Value != DateTime.MinValue && edd.Value != DateTime.MaxValue)
                {
                    //MATURITY CALCULATION
                    var maturityDays = 0;
                    // Both branches come to 280 minus (EDD - ANDate) in days: a visit 70 days
                    // before the EDD gives 210, and one 7 days after it gives 287.
                    if (ANDate < edd)
                    {
                        maturityDays = 280 - Math.Abs((edd.Value - ANDate.Value).Days);
                    }
                    else
                    {
                        maturityDays = 280 + Math.Abs((edd.Value - ANDate.Value).Days);
                    }

                    // Weeks as a fraction, e.g. 213 days gives about 30.43.
                    var maturity = maturityDays / 7d;

                    // The fractional week times 7 is the leftover day count. Because it comes from
                    // floating point it may land just either side of a whole number, so the next
                    // step rounds to the nearer integer and 213 days still yields 3.
                    var days = maturity % 1;
                    if ((days * 7) % 1 > 0.5)
                    {
                        days = Math.Ceiling(days * 7);
                    }
                    else
                    {
                        days = Math.Floor(days * 7);
                    }
                    // A whole number of weeks drops the day part: 210 days gives "30" and 213 days
                    // gives "30.3".
                    if (days > 0)
                        CalcMaturity = string.Format("{0}.{1}", (int)maturity, days);
                    else
                        CalcMaturity = string.Format("{0}", (int)maturity);

                    // CalcMaturity is an auto-property with no notification of its own, so the
                    // change is raised here for bound views.
                    NotifyPropertyChanged(nameof(CalcMaturity));
                }
            }
        }

        /// <summary>
        /// Stored and serialized; within this class only CalculateMaturity sets it.
        /// </summary>
        public string CalcMaturity { get; set; }

        /// <summary>
        /// True when CalcMaturity has text. The Is...Empty flags below likewise return true when
        /// their field is set (a non-empty string or a non-null number), and IsIsPrivateEmpty
        /// simply mirrors IsPrivate.
        /// </summary>
        [Ignore]
        public bool IsCalcMaturityEmpty { get { return !string.IsNullOrEmpty(CalcMaturity); } }

        public float? FdlHeight { get; set; }

        [Ignore]
        public bool IsFdlHeightEmpty { get { return FdlHeight.HasValue; } }

        public string UrineAlb { get; set; }

        [Ignore]
        public bool IsUrineAlbEmpty
        { 
            get
            {
                return !string.IsNullOrEmpty(UrineAlb); 
            }
        }

        public string UrineGluc { get; set; }

        [Ignore]
        public bool IsUrineGlucEmpty { get { return !string.IsNullOrEmpty(UrineGluc); } }

        public string BP { get; set; }

        [Ignore]
        public bool IsBPEmpty { get { return !string.IsNullOrEmpty(BP); } }

        public float? Weight { get; set; }

        [Ignore]
        public bool IsWeightEmpty { get { return Weight.HasValue; } }

        public string Oed { get; set; }

        [Ignore]
        public bool IsOedEmpty { get { return !string.IsNullOrEmpty(Oed); } }

        public string Pres { get; set; }

        [Ignore]
        public bool IsPresEmpty { get { return !string.IsNullOrEmpty(Pres); } }

        public string Posn { get; set; }

        [Ignore]
        public bool IsPosnEmpty { get { return !string.IsNullOrEmpty(Posn); } }

        public byte? Desc { get; set; }

        [Ignore]
        public bool IsDescEmpty { get { return Desc.HasValue; } }

        public string FH { get; set; }

        [Ignore]
        public bool IsFHEmpty { get { return !string.IsNullOrEmpty(FH); } }

        public string Comments { get; set; }

        [Ignore]
        public bool IsCommentsEmpty { get { return !string.IsNullOrEmpty(Comments); } }

        public string Urinalysis { get; set; }

        public DateTime? NextVisit { get; set; }

        public string Movements { get; set; }

        public string MovementDesc { get; set; }

        [Ignore]
        public bool IsMovementDescEmpty { get { return !string.IsNullOrEmpty(MovementDesc); } }

        public int? Liquor { get; set; }

        public string LiquorDesc { get; set; }

        public bool Local { get; set; }

        public bool IsPrivate { get; set; }

        [Ignore]
        public bool IsIsPrivateEmpty { get { return IsPrivate; } }

        public string TypeDesc { get; set; }

        [Ignore]
        public bool IsTypeDescEmpty { get { return !string.IsNullOrEmpty(TypeDesc); } }

        /// <summary>
        /// Cache for the chosen movement, filled lazily from Movements on first read.
        /// </summary>
        private Av_Movement _selectedmovement;
        [JsonIgnore]
        [Ignore]
        public Av_Movement SelectedMovement
        {
            get
            {
                // Resolves only while nothing is cached, matching Description against the stored
                // Movements text; text absent from the library leaves the selection null.
                if (_selectedmovement == null && !string.IsNullOrEmpty(Movements))
                {
                    var value = MovementsList.FirstOrDefault(u => u.Description == Movements);
                    if (value != null)
                    {
                        _selectedmovement = value;
                    }
                }
                return _selectedmovement;
            }
            // Setting null clears the cache but leaves Movements unchanged, so the next read
            // resolves it again from the stored text.
            set
            {
                _selectedmovement = value;
                if (_selectedmovement != null)
                {
                    // Both fields receive the same Description text.
                    this.Movements = _selectedmovement.Description;
                    this.MovementDesc = _selectedmovement.Description;
                    NotifyPropertyChanged(nameof(Movements));
                    NotifyPropertyChanged(nameof(MovementDesc));
                }
            }
        }

        /// <summary>
        /// Rebuilt from LibraryAccess.GetAllMovements on every read, so each access calls the
        /// library again and returns a new collection.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public ObservableCollection<Av_Movement> MovementsList
        {
            get
            {
                var collection = new ObservableCollection<Av_Movement>();
                var libraryAccess = new LibraryAccess();
                var items = libraryAccess.GetAllMovements();
                foreach (var item in items)
                {
                    collection.Add(item);
                }
                return collection;
            }
        }

        private Av_Liquor _selectedLiquor;
        [JsonIgnore]
        [Ignore]
        public Av_Liquor SelectedLiquor
        {
            get
            {
                if (_selectedLiquor == null)
                {
                    if (Liquor.HasValue)
                    {
                        // Matched by ID against the nullable Liquor key; the list is fetched only
                        // while no selection is cached and Liquor has a value.
                        var value = LiquorList.FirstOrDefault(u => u.ID == Liquor);
                        if (value != null)
                        {
                            _selectedLiquor = value;
                        }
                    }
                }
                return _selectedLiquor;
            }
            // Writes the chosen ID and Description into Liquor and LiquorDesc; a null value only
            // clears the cache.
            set
            {
                _selectedLiquor = value;
                if (_selectedLiquor != null)
                {
                    this.Liquor = _selectedLiquor.ID;
                    this.LiquorDesc = _selectedLiquor.Description;
                    NotifyPropertyChanged(nameof(Liquor));
                    NotifyPropertyChanged(nameof(LiquorDesc));
                }
            }
        }

        /// <summary>
        /// Like MovementsList, rebuilt from GetAllLiquors on each read.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public ObservableCollection<Av_Liquor> LiquorList
        {
            get
            {
                var collection = new ObservableCollection<Av_Liquor>();
                var libraryAccess = new LibraryAccess();
                var items = libraryAccess.GetAllLiquors();
                foreach (var item in items)
                {
                    collection.Add(item);
                }
                return collection;
            }
        }

        private string _selectedPosition;
        [JsonIgnore]
        [Ignore]
        public string SelectedPosition
        {
            get
            {
                if (_selectedPosition == null && !string.IsNullOrEmpty(Posn))
                {
                    // Positions are plain strings, so resolving only checks that Posn appears in
                    // Library.Positions; an unknown Posn leaves the selection null.
                    var value = PositionsList.FirstOrDefault(u => u == Posn);
                    if (value != null)
                    {
                        _selectedPosition = value;
                    }
                }
                return _selectedPosition;
            }
            set
            {
                _selectedPosition = value;
                if (_selectedPosition != null)
                {
                    this.Posn = _selectedPosition;
                    NotifyPropertyChanged(nameof(Posn));
                }
            }
        }

        [Ignore]
        [JsonIgnore]
        public ObservableCollection<string> PositionsList
        {
            get
            {
                var collection = new ObservableCollection<string>();

                var items = Library.Positions;
                foreach (var item in items)
                {
                    collection.Add(item);
                }
                return collection;
            }
        }

        /// <summary>
        /// Midwife key for the visit; LMCForVisitDesc receives the matching name when SelectedLMC
        /// is set.
        /// </summary>
        public int? LMCForVisit { get; set; }

        public string LMCForVisitDesc { get; set; }

        private Av_Midwife _selectedLMC;
        [JsonIgnore]
        [Ignore]
        public Av_Midwife SelectedLMC
        {
            get
            {
                if (_selectedLMC == null)
                {
                    if (LMCForVisit.HasValue)
                    {
                        // Matched on MidWifeID; the list is fetched only when nothing is cached
                        // and LMCForVisit is set.
                        var value = MidwivesList.FirstOrDefault(u => u.MidWifeID == LMCForVisit);
                        if (value != null)
                        {
                            _selectedLMC = value;
                        }
                    }
                }
                return _selectedLMC;
            }
            set
            {
                _selectedLMC = value;
                if (_selectedLMC != null)
                {
                    this.LMCForVisit = _selectedLMC.MidWifeID;
                    this.LMCForVisitDesc = _selectedLMC.MidWifeName;
                    NotifyPropertyChanged(nameof(LMCForVisit));
                    NotifyPropertyChanged(nameof(LMCForVisitDesc));
                }
            }
        }

        [Ignore]
        [JsonIgnore]
        public ObservableCollection<Av_Midwife> MidwivesList
        {
            get
            {
                var collection = new ObservableCollection<Av_Midwife>();
                var libraryAccess = new LibraryAccess();
                var items = libraryAccess.GetAllMidwives();
                foreach (var item in items)
                {
                    collection.Add(item);
                }
                return collection;
            }
        }
    }
}
