namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A kind of appointment; Duration is its length in minutes.
    /// </summary>
    public class T_AppointmentType : BaseModel
    {
        public int ID { get; set; }

        public string Type { get; set; }

        public string TypeShort { get; set; }

        public double? Duration { get; set; }
    }
}
