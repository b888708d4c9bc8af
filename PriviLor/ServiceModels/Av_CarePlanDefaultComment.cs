/*
 * Holds a library entry pairing a description with its default comment text.
 */
namespace PriviLor.ServiceModels
{
    public class Av_CarePlanDefaultComment : BaseModel
    {
        public int ID { get; set; }

        public string Description { get; set; }

        public string DefaultComment { get; set; }
    }
}
