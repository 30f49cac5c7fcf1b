// Writes the icons.json that Utils/IconWrapper loads, from the npm package @phosphor-icons/core:
// one object whose keys are "{IconName}|{IconVariant}" (address-book-tabs, bold -> "AddressBookTabs|Bold")
// and whose values are the markup that goes inside Icon's own <svg viewBox="0 0 256 256">. The
// package's root fill="currentColor" is kept on a <g>, since Icon's svg carries no fill.
// Usage: node scripts/icons.mjs <output file>
import { mkdirSync, readdirSync, readFileSync, writeFileSync } from 'node:fs';
import { dirname } from 'node:path';

const assets = new URL('../node_modules/@phosphor-icons/core/assets/', import.meta.url);
const variants = { Regular: 'regular', Bold: 'bold', Fill: 'fill', Thin: 'thin', Light: 'light', Duotone: 'duotone' };
const pascal = kebab => kebab.split('-').map(part => part[0].toUpperCase() + part.slice(1)).join('');

const icons = {};
for (const [variant, weight] of Object.entries(variants)) {
    const suffix = weight === 'regular' ? '.svg' : `-${weight}.svg`;
    for (const file of readdirSync(new URL(`${weight}/`, assets)).filter(f => f.endsWith(suffix)).sort()) {
        const svg = readFileSync(new URL(`${weight}/${file}`, assets), 'utf8');
        const inner = svg.slice(svg.indexOf('>') + 1, svg.lastIndexOf('</svg>'));
        icons[`${pascal(file.slice(0, -suffix.length))}|${variant}`] = `<g fill="currentColor">${inner}</g>`;
    }
}

const output = process.argv[2];
mkdirSync(dirname(output), { recursive: true });
writeFileSync(output, JSON.stringify(icons));
console.log(`icons.json: ${Object.keys(icons).length} icons written to ${output}`);
