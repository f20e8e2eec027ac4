/*
 * Names boolean rights by label, and groups a list of them under one nature.
 */
using System.Collections.Generic;

namespace Module.Parapheur.Modeles
{
    public class Droit
    {
        public string Libelle { get; set; }
        public bool Valeur { get; set; }
    }


    public class DroitsNature
    {
        public Nature Nature { get; set; }
        public List<Droit> Droits { get; set; }
    }
}
