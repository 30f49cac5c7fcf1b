// DatePicker: places the fixed [data-bw-dp-popup] just below or above its container, within the
// viewport.
const margin = 8;

export function positionPopup(container, direction) {
    const popup = container.querySelector('[data-bw-dp-popup]');
    if (popup) place(container, popup, direction);
}

/** Puts a fixed popup below ("bottom") or above ("top") the container, kept inside the viewport. */
export function place(container, popup, direction) {
    const anchor = container.getBoundingClientRect();
    const box = popup.getBoundingClientRect();
    const top = direction === 'top' ? anchor.top - box.height - 4 : anchor.bottom + 4;
    popup.style.top = `${clamp(top, margin, window.innerHeight - box.height - margin)}px`;
    popup.style.left = `${clamp(anchor.left, margin, window.innerWidth - box.width - margin)}px`;
}

function clamp(value, min, max) {
    return Math.max(min, Math.min(value, max));
}
