// Fonctions JavaScript appelées par le code partagé du portail.
window.partage = {
    dimensions: () => [window.innerWidth, window.innerHeight],
    agent: () => navigator.userAgent,
    dimensionsFenetre: () => ({ width: window.innerWidth, height: window.innerHeight }),
    pourcentageElement: (classe) => {
        const element = document.getElementsByClassName(classe)[0];
        return element ? element.getBoundingClientRect().height * 100 / window.innerHeight : 0;
    },
    hauteurCss: (variable, identifiant) => {
        const element = identifiant ? document.getElementById(identifiant) : null;
        const haut = element ? element.getBoundingClientRect().top : 0;
        document.documentElement.style.setProperty(variable, (window.innerHeight - haut - 150) + 'px');
    },
    hauteurCssSans: (variable, classes) => {
        const prise = classes.reduce((total, classe) => total + (document.getElementsByClassName(classe)[0]?.getBoundingClientRect().height ?? 0), 0);
        document.documentElement.style.setProperty(variable, (window.innerHeight - prise - 64) + 'px');
    }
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
