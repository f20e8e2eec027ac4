/*
 * Pairs two integers, a state value and a number, without logic.
 */
namespace Module.Sae.Modeles;

public class Stats
{
    public int Etat { get; set; }
    public int Nombre { get; set; }
}
