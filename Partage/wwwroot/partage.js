// Fonctions JavaScript appelées par le code partagé du portail.
window.partage = {
    dimensions: () => [window.innerWidth, window.innerHeight],
    agent: () => navigator.userAgent
};
