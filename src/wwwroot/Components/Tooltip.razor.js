// Tooltip: shows the fixed [data-bw-tooltip-popup] beside its container on hover or focus, on the
// side named by data-bw-tooltip-position. The listeners live on the container and go with it.
const gap = 8;

export function init(container) {
    const show = () => {
        // Looked up on each show: the popup is absent while the tooltip is disabled.
        const popup = container.querySelector('[data-bw-tooltip-popup]');
        if (!popup) return;
        const anchor = container.getBoundingClientRect();
        const box = popup.getBoundingClientRect();
        const position = container.dataset.bwTooltipPosition;
        let top = anchor.top - box.height - gap;
        let left = anchor.left + (anchor.width - box.width) / 2;
        if (position === 'bottom') top = anchor.bottom + gap;
        if (position === 'left' || position === 'right') {
            top = anchor.top + (anchor.height - box.height) / 2;
            left = position === 'left' ? anchor.left - box.width - gap : anchor.right + gap;
        }
        popup.style.top = `${top}px`;
        popup.style.left = `${left}px`;
        popup.style.visibility = 'visible';
        popup.style.opacity = '1';
    };
    const hide = () => {
        const popup = container.querySelector('[data-bw-tooltip-popup]');
        if (!popup) return;
        popup.style.visibility = 'hidden';
        popup.style.opacity = '0';
    };
    container.addEventListener('mouseenter', show);
    container.addEventListener('focusin', show);
    container.addEventListener('mouseleave', hide);
    container.addEventListener('focusout', hide);
}
