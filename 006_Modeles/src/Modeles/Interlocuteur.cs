/*
 * Holds an Adresse and a Sigle string, without any logic.
 */
namespace Module.Helios.Modeles
{
    
    public class Interlocuteur
    {

        public string Adresse { get; set; }

        public string Sigle { get; set; }
    }
}
