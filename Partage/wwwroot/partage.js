// Fonctions JavaScript appelées par le code partagé du portail.
window.partage = {
    dimensions: () => [window.innerWidth, window.innerHeight],
    agent: () => navigator.userAgent
};

// Enregistre un fichier reçu de .NET (octets) sous le nom donné.
window.telechargerFichier = (nomFichier, typeContenu, contenu) => {
    const url = URL.createObjectURL(new Blob([contenu], { type: typeContenu }));
    const lien = document.createElement('a');
    lien.href = url;
    lien.download = nomFichier;
    document.body.appendChild(lien);
    lien.click();
    lien.remove();
    URL.revokeObjectURL(url);
};
