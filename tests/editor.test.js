// Opens and saves templates through the running site as a browser posts them, with the hidden
// fields filled as the editor's script fills them. Started by tests/run.
const test = require('node:test');
const assert = require('node:assert');

// Requests a page in a session of its own, following the redirect after a save
async function request(session, path, fields) {
    const response = await fetch(new URL(path, 'http://127.0.0.1:8080/'), {
        method: fields ? 'POST' : 'GET', redirect: 'manual', body: fields && new URLSearchParams(fields),
        headers: { cookie: session.cookie || '' }
    });
    session.cookie = (response.headers.get('set-cookie') || session.cookie || '').split(';')[0];
    if (response.status == 302) return request(session, response.headers.get('location'));
    const html = await response.text();
    session.path = path;
    session.page = {
        html,
        // The form's fields as a browser posts them: every input but buttons and unticked checkboxes
        fields: Object.fromEntries([...html.matchAll(/<input[^>]*>/g)].map(([tag]) => tag)
            .filter(tag => !/type="(submit|button)"/.test(tag) && (!/type="checkbox"/.test(tag) || /checked/.test(tag)))
            .map(tag => [tag.match(/name="([^"]*)"/)[1], (tag.match(/value="([^"]*)"/) || ['', 'on'])[1]])),
        options: id => [...select(html, id).matchAll(/value="([^"]*)">([^<]*)</g)].map(m => m[1] + ':' + m[2]),
        selected: id => select(html, id).match(/selected="selected" value="([^"]*)"/)[1],
        profiles: () => [...html.matchAll(/<input[^>]*checked="checked"[^>]*value="([^"]*)"/g)].map(m => m[1]),
        field: name => session.page.fields['ucTemplate$' + name]
    };
    return session.page;
}

function select(html, id) {
    return html.match(new RegExp('<select[^>]*id="ucTemplate_' + id + '"[\\s\\S]*?</select>'))[0];
}

// Posts the editor's form as the Save button does, with the given fields of the control
function save(session, fields) {
    const form = { ...session.page.fields, btnSave: 'Save' };
    for (const name in fields) form['ucTemplate$' + name] = fields[name];
    if (!fields.chkDefault) delete form['ucTemplate$chkDefault'];
    return request(session, session.path, form);
}

test('a new template shows the default columns, the sort column 31, the profiles and the user\'s template names', async () => {
    const page = await request({}, 'Template.aspx?user=ALICE');
    assert.deepStrictEqual(page.options('lstUnassignedColumns'), ['7:Change', '9:Volume', '12:Bid', '13:Ask', '40:News', '1003:Alert']);
    assert.deepStrictEqual(page.options('lstAssignedColumns'), ['31:** Symbol', '5:** Last Price']);
    assert.deepStrictEqual(page.options('ddlInitialSortBy'), ['31:Symbol', '5:Last Price']);
    assert.strictEqual(page.selected('ddlInitialSortBy'), '31');
    assert.strictEqual(page.field('hdnExistProfiles'), '|Equities=FALSE|Futures=FALSE|Options=FALSE|');
    assert.match(page.field('hdnExistTemplate'), /^\|(.+\|)?DAILY\|(.+\|)?INTRADAY\|(.+\|)?$/);
    assert.doesNotMatch(page.html, /readonly/);

    // LoginMode 1 gets no Alert column
    const bob = await request({}, 'Template.aspx?user=BOB');
    assert.doesNotMatch(select(bob.html, 'lstUnassignedColumns') + select(bob.html, 'lstAssignedColumns'), /1003/);
});

test('a stored template shows its columns in order, its sort column, default flag and profiles', async () => {
    const page = await request({}, 'Template.aspx?user=ALICE&template=DAILY');
    assert.match(page.html, /value="DAILY"[^>]*readonly/);
    assert.deepStrictEqual(page.options('lstAssignedColumns'), ['31:** Symbol', '7:Change', '5:** Last Price', '1003:Alert', '40:News']);
    assert.deepStrictEqual(page.options('lstUnassignedColumns'), ['9:Volume', '12:Bid', '13:Ask']);
    assert.strictEqual(page.selected('ddlInitialSortBy'), '7');
    assert.strictEqual(page.fields['ucTemplate$chkDefault'], 'on');
    assert.deepStrictEqual(page.profiles(), ['Equities', 'Futures']);
});

test('saving stores a new template, then the edited one, and one default template at a time', async () => {
    const session = {}, name = 'Saved ' + Date.now();
    await request(session, 'Template.aspx?user=BOB');
    let page = await save(session, { txtTemplateName: name, chkDefault: 'on', hdnCustomCols: '31|9|5', hdnSortColumn: '9', hdnExistProfiles: '|Bonds=TRUE|Forex=TRUE|' });
    assert.strictEqual(session.path, '/Template.aspx?template=' + encodeURIComponent(name.toUpperCase()).replace('%20', '+'));
    assert.deepStrictEqual(page.options('lstAssignedColumns'), ['31:** Symbol', '9:Volume', '5:** Last Price']);
    assert.strictEqual(page.selected('ddlInitialSortBy'), '9');
    assert.strictEqual(page.fields['ucTemplate$chkDefault'], 'on');
    assert.deepStrictEqual(page.profiles(), ['Bonds', 'Forex']);

    page = await save(session, { chkDefault: 'on', hdnCustomCols: '31|5|12', hdnSortColumn: '12', hdnExistProfiles: '|Bonds=TRUE|Forex=FALSE|' });
    assert.deepStrictEqual(page.options('lstAssignedColumns'), ['31:** Symbol', '5:** Last Price', '12:Bid']);
    assert.strictEqual(page.selected('ddlInitialSortBy'), '12');
    assert.deepStrictEqual(page.profiles(), ['Bonds']);
    const firstPath = session.path;

    page = await request(session, 'Template.aspx');
    assert.ok(page.field('hdnExistTemplate').includes('|' + name.toUpperCase() + '|'));
    await save(session, { txtTemplateName: name + ' 2', chkDefault: 'on', hdnCustomCols: '31|5', hdnSortColumn: '31' });
    page = await request(session, firstPath);
    assert.strictEqual(page.fields['ucTemplate$chkDefault'], undefined);
});

test('a blank name or one with other characters than letters, digits, spaces and underscores is refused', async () => {
    const session = {};
    for (const [name, message] of [['', 'Enter a template name.'], ['Bad-name', 'Use only letters, digits, spaces and underscores.']]) {
        await request(session, 'Template.aspx?user=BOB');
        const page = await save(session, { txtTemplateName: name, hdnCustomCols: '31|5', hdnSortColumn: '31' });
        assert.strictEqual(session.path, 'Template.aspx?user=BOB');
        assert.ok(page.html.includes(message));
    }
    const page = await request(session, 'Template.aspx');
    assert.ok(!page.field('hdnExistTemplate').includes('BAD-NAME'));
});

test('opening the editor with no user signed in logs the control, the method and the stack trace', async () => {
    const log = require('node:path').join(__dirname, '../src/App_Data/error.log'), fs = require('node:fs');
    const before = fs.existsSync(log) ? fs.statSync(log).size : 0;
    await request({}, 'Template.aspx?user=NOBODY');
    const lines = fs.readFileSync(log, 'utf8').slice(before);
    assert.match(lines, /TemplateUC\.ascx PopulateTemplateDetails: NullReferenceException: .*\n\s+at TemplateUC\.PopulateTemplateDetails/);
});
