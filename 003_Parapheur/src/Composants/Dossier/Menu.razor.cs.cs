namespace Module.Parapheur.Composants.Dossier
{
}
