// Dropdown: scrolls the highlighted list item into view within its list, leaving the page where it is.
export function scrollIntoView(id) {
    const item = document.getElementById(id);
    const list = item?.parentElement;
    if (!list) return;
    const itemBox = item.getBoundingClientRect();
    const listBox = list.getBoundingClientRect();
    if (itemBox.top < listBox.top) list.scrollTop -= listBox.top - itemBox.top;
    else if (itemBox.bottom > listBox.bottom) list.scrollTop += itemBox.bottom - listBox.bottom;
}
