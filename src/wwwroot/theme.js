// ThemeService's module: the light or dark theme, saved in localStorage and applied to the page.
const storageKey = 'bw-theme';
const bodyClasses = {
    light: ['bg-white', 'text-bw-neutral-900'],
    dark: ['bg-bw-neutral-950', 'text-bw-neutral-100']
};

/** "dark" or "light": the saved choice, else the system's (useDefault) or light. */
export function getTheme(useDefault) {
    const saved = localStorage.getItem(storageKey);
    if (saved === 'dark' || saved === 'light') return saved;
    return useDefault && matchMedia('(prefers-color-scheme: dark)').matches ? 'dark' : 'light';
}

export function applyTheme(theme) {
    const isDark = theme === 'dark';
    document.documentElement.classList.toggle('dark', isDark);
    applyBodyClasses(isDark);
}

export function setTheme(theme) {
    localStorage.setItem(storageKey, theme);
    applyTheme(theme);
}

export function applyBodyClasses(isDark) {
    document.body.classList.remove(...bodyClasses.light, ...bodyClasses.dark);
    document.body.classList.add(...(isDark ? bodyClasses.dark : bodyClasses.light));
}
