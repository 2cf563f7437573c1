-- The database of the template editor, with its seed data. The start and test commands create
-- App_Data/templates.db from this file where it is missing.
CREATE TABLE Columns (nColumnProfileId INTEGER NOT NULL, sColumnId TEXT NOT NULL, sColumnName TEXT NOT NULL, cIsDefault TEXT NOT NULL,
    PRIMARY KEY (nColumnProfileId, sColumnId));
CREATE TABLE Users (sUserCode TEXT PRIMARY KEY, nLoginMode INTEGER NOT NULL);
CREATE TABLE Profiles (sUserCode TEXT NOT NULL, ProfileName TEXT NOT NULL, PRIMARY KEY (sUserCode, ProfileName));
-- sColumns: the column ids joined with "|", in the template's order
CREATE TABLE Templates (sUserCode TEXT NOT NULL, nColumnProfileId INTEGER NOT NULL, nTemplateName TEXT NOT NULL,
    sColumns TEXT NOT NULL, sSortColumnId TEXT NOT NULL, cIsDefault TEXT NOT NULL,
    PRIMARY KEY (sUserCode, nColumnProfileId, nTemplateName));
CREATE TABLE TemplateProfiles (sUserCode TEXT NOT NULL, nColumnProfileId INTEGER NOT NULL, nTemplateName TEXT NOT NULL, ProfileName TEXT NOT NULL,
    PRIMARY KEY (sUserCode, nColumnProfileId, nTemplateName, ProfileName));

INSERT INTO Columns VALUES (3, '31', 'Symbol', '1'), (3, '5', 'Last Price', '1'), (3, '7', 'Change', '0'), (3, '9', 'Volume', '0'),
    (3, '12', 'Bid', '0'), (3, '13', 'Ask', '0'), (3, '40', 'News', '0'), (3, '1003', 'Alert', '0');
INSERT INTO Users VALUES ('ALICE', 2), ('BOB', 1);
INSERT INTO Profiles VALUES ('ALICE', 'Equities'), ('ALICE', 'Futures'), ('ALICE', 'Options'), ('BOB', 'Bonds'), ('BOB', 'Forex');
INSERT INTO Templates VALUES ('ALICE', 3, 'DAILY', '31|7|5|1003|40', '7', '1'), ('ALICE', 3, 'INTRADAY', '31|12|13|5', '13', '0');
INSERT INTO TemplateProfiles VALUES ('ALICE', 3, 'DAILY', 'Equities'), ('ALICE', 3, 'DAILY', 'Futures'), ('ALICE', 3, 'INTRADAY', 'Options');
