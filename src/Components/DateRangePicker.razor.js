// DateRangePicker: places the fixed [data-bw-drp-popup] just below or above its container, within
// the viewport, as DatePicker does.
import { place } from './DatePicker.razor.js';

export function positionPopup(container, direction) {
    const popup = container.querySelector('[data-bw-drp-popup]');
    if (!popup) return;
    // Below md the popup's classes give it no width: it takes the viewport's, less its margins.
    popup.style.width = matchMedia('(width < 48rem)').matches ? `${window.innerWidth - 16}px` : '';
    place(container, popup, direction);
}
