// The editor's script in Debian's chromium, headless, on the running site. Started by tests/run.
const test = require('node:test');
const assert = require('node:assert');
const { chromium } = require('playwright-core');

test('a user picks, orders and sorts columns, ticks a profile and saves; default columns and taken names are kept', async () => {
    const browser = await chromium.launch({ executablePath: '/usr/bin/chromium', args: ['--no-sandbox', '--disable-gpu', '--no-first-run',
        '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
    try {
        const page = await browser.newPage(), name = 'Browser ' + Date.now();
        const options = id => page.$$eval('#ucTemplate_' + id + ' option', list => list.map(o => o.value + ':' + o.text));
        await page.goto('http://127.0.0.1:8080/Template.aspx?user=ALICE');
        await page.selectOption('#ucTemplate_lstUnassignedColumns', ['9', '12']);
        await page.click('#btnAssign');
        await page.selectOption('#ucTemplate_lstAssignedColumns', '12');
        await page.click('#ucTemplate_btnUp');
        assert.deepStrictEqual(await options('ddlInitialSortBy'), ['31:Symbol', '5:Last Price', '9:Volume', '12:Bid']);
        await page.selectOption('#ucTemplate_ddlInitialSortBy', '12');
        await page.check('text=Options');
        await page.fill('#ucTemplate_txtTemplateName', name);
        await Promise.all([page.waitForURL(/template=/), page.click('#btnSave')]);

        assert.deepStrictEqual(await options('lstAssignedColumns'), ['31:** Symbol', '5:** Last Price', '12:Bid', '9:Volume']);
        assert.strictEqual(await page.inputValue('#ucTemplate_ddlInitialSortBy'), '12');
        assert.deepStrictEqual(await page.$$eval('#ucTemplate_chklstProfiles input:checked', list => list.map(c => c.value)), ['Options']);
        assert.strictEqual(await page.isChecked('#ucTemplate_chkDefault'), false);

        await page.selectOption('#ucTemplate_lstAssignedColumns', ['31', '9']);
        await page.click('#btnUnassign');
        assert.deepStrictEqual(await options('lstAssignedColumns'), ['31:** Symbol', '5:** Last Price', '12:Bid']);
        assert.deepStrictEqual(await options('ddlInitialSortBy'), ['31:Symbol', '5:Last Price', '12:Bid']);

        await page.goto('http://127.0.0.1:8080/Template.aspx');
        await page.fill('#ucTemplate_txtTemplateName', name.toLowerCase());
        await page.click('#btnSave');
        assert.ok(await page.isVisible('text=You already have a template of this name.'));
        assert.strictEqual(page.url(), 'http://127.0.0.1:8080/Template.aspx');
    } finally {
        await browser.close();
    }
});
