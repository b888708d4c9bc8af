namespace PriviLor.ServiceModels
{
    /// <summary>
    /// A state an appointment can be in.
    /// </summary>
    public class T_AppointmentsStatus : BaseModel
    {
        public int ID { get; set; }

        public string Description { get; set; }

        public int SortOrder { get; set; }
    }
}
