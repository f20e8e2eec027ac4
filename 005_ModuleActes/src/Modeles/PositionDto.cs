/*
 * Integer X/Y coordinates, plus a flag saying whether they are percentages.
 */
namespace Module.Actes.Modeles
{
    public class PositionDto
    {
        public int X { get; set; }
        public int Y { get; set; }
        public bool CoordonneesEnPourcentage { get; set; }
    }
}
