/*
 * Bundles stamp data: the image, the page as a string, the positions, the publication and the
 * signature.
 */
namespace Module.Actes.Modeles
{
    public class DataTamponDto
    {
        public ImageDto Image { get; set; }

        public string Page { get; set; }

        public PositionDto Positions { get; set; }

        public PublicationDto Publication { get; set; }

        public string Signature { get; set; }
    }
}
