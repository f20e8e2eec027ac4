namespace Module.Helios.Modeles
{

    public class Transfert
    {

        /// <summary>
        /// Obtient ou défini la date de solution de l'acquittement
        /// </summary>
        public string DateAccuseReception { get; set; }

        /// <summary>
        /// Obtient ou défini la date d'emission
        /// </summary>
        public string DateEmission { get; set; }

        public Fichier Fichier { get; set; }

        /// <summary>
        /// Obtient ou défini l'identifiant de la transmission
        /// </summary>
        public string Identifiant { get; set; }

        /// <summary>
        /// Fichier is created here so it is never null after construction; the text fields start as
        /// null.
        /// </summary>
        public Transfert()
        {
            Fichier = new Fichier();
        }
    }
}
