namespace Dto
{
    /// <summary>
    /// A service the clinic offers; Duration is in minutes.
    /// </summary>
    public class ServiceDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Duration { get; set; }
        public double Fee { get; set; }
        public bool IsActive { get; set; }
    }
}
