/*
 * Publication date and type, both kept as plain strings.
 */
namespace Module.Actes.Modeles
{
    public class PublicationDto
    {
        public string Date { get; set; }
        public string Type { get; set; }
    }
}
