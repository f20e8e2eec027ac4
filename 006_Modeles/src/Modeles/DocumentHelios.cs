namespace Module.Helios.Modeles
{

    /// <summary>
    /// Classe décrivant un document Helios
    /// </summary>
    [System.Serializable]
    public class DocumentHelios
    {

        /// <summary>
        /// Obtient ou défini l'accusé de réception du document
        /// </summary>
        public Acquittement Acquittement { get; set; }

        /// <summary>
        /// Obtient ou défini la collectivité émettrice
        /// </summary>
        public Emetteur Emetteur { get; set; }
        /// <summary>
        /// Obtient ou défini l'entête du document
        /// </summary>
        public Entete Entete { get; set; }

        /// <summary>
        /// Obtient ou défini l'état de transmission du document
        /// </summary>
        public EtatTransmission Etat { get; set; }
        /// <summary>
        /// Not set by the constructor, so this keeps the enum's default value until assigned,
        /// separately from Etat.
        /// </summary>
        public EtatMessage EtatMessage { get; set; }

        /// <summary>
        /// Obtient ou défini les états du document pendant la transmission
        /// </summary>
        public System.Collections.Generic.List<Historique> Historiques { get; set; }

        /// <summary>
        /// Obtient ou défini les pièces jointes du document
        /// </summary>
        public System.Collections.Generic.List<PieceJointe> PiecesJointes { get; set; }

        /// <summary>
        /// Obtient ou défini les données de la collectivité réceptrice
        /// </summary>
        public Recepteur Recepteur { get; set; }

        /// <summary>
        /// Obtient ou défini les données de la trasnsmission du flux PES
        /// </summary>
        public Transfert Transfert { get; set; }

        /// <summary>
        /// Constructeur de DocumentHelios
        /// </summary>
        public DocumentHelios()
        {
            // Every reference member is created here, so a new document never has a null header,
            // party, list, transfer or acknowledgement.
            Entete = new Entete();
            Emetteur = new Emetteur();
            Recepteur = new Recepteur();
            PiecesJointes = new System.Collections.Generic.List<PieceJointe>();
            Historiques = new System.Collections.Generic.List<Historique>();
            Transfert = new Transfert();
            Acquittement = new Acquittement();
            // A new document starts in the Erreur state and keeps it until a caller sets a real
            // state.
            Etat = EtatTransmission.Erreur;
        }
    }
}
