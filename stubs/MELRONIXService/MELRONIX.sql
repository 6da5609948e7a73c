-- Stand-in catalog of the update server: the schema of the product database MELRONIXPro reads and a small made-up catalog.
-- The stand-in service builds MELRONIX.db from this script (run whole) and sets DbInfo.LastUpdated when it does.
-- Units are English: flow in scfm, pressure in psig, temperature in °F.

-- One row: when the data was last updated, and from when its prices are valid.
CREATE TABLE DbInfo (LastUpdated TEXT, PriceEffectiveDate TEXT);
INSERT INTO DbInfo (LastUpdated, PriceEffectiveDate) VALUES ('2025-01-01 00:00:00', '2025-01-01');

CREATE TABLE Category (
    CatId INTEGER PRIMARY KEY,
    CatName TEXT NOT NULL,
    SortOrder INTEGER NOT NULL
);
INSERT INTO Category (CatId, CatName, SortOrder) VALUES
    (1, 'Refrigerated Dryers', 1),
    (3, 'Desiccant Dryers', 2),
    (4, 'Compressed Air Filters', 3),
    (5, 'Specialty Dryers', 4);

CREATE TABLE SubCategory (
    SubCatId INTEGER PRIMARY KEY,
    CatId INTEGER NOT NULL REFERENCES Category (CatId),
    SubCatName TEXT NOT NULL,
    SortOrder INTEGER NOT NULL
);
INSERT INTO SubCategory (SubCatId, CatId, SubCatName, SortOrder) VALUES
    (1, 1, 'Non-Cycling Refrigerated Dryers', 1),
    (2, 1, 'Cycling Refrigerated Dryers', 2),
    (3, 1, 'High Inlet Temperature Dryers', 3),
    (68, 1, 'Refrigerated Dryer Packages', 4),
    (16, 3, 'Heatless Desiccant Dryers', 1),
    (17, 3, 'Heated Desiccant Dryers', 2),
    (18, 3, 'Blower Purge Desiccant Dryers', 3),
    (52, 4, 'Particulate Filters', 1),
    (53, 4, 'Water Separators', 2),
    (54, 4, 'Coalescing Filters', 3),
    (63, 4, 'Activated Carbon Filters', 4),
    (4, 5, 'High Pressure Dryers', 1),
    (5, 5, 'Membrane Dryers', 2),
    (6, 5, 'Deliquescent Dryers', 3),
    (65, 5, 'Heat of Compression Dryers', 4);

-- Names fit the ORDER BY clauses of the Quotation window: digits and a 3-character suffix (categories 3 and 5,
-- subcategories 1, 2, 53, 4, 5), digits and a 4-character suffix (subcategories 3, 68, 6), a 3-character prefix and
-- digits (subcategories 52, 54, 63), any name (65). A non-blank ImagePath holds "MelronixDocument".
CREATE TABLE Product (
    ProdID INTEGER PRIMARY KEY,
    SubCatId INTEGER NOT NULL REFERENCES SubCategory (SubCatId),
    ProductName TEXT NOT NULL,
    ImagePath TEXT NOT NULL DEFAULT ''
);
INSERT INTO Product (ProdID, SubCatId, ProductName, ImagePath) VALUES
    (1, 1, '250RNC', ''),
    (2, 1, '100RNC', 'MelronixDocument/Images/RefrigeratedDryer.jpg'),
    (3, 2, '150RCY', ''),
    (4, 3, '300RHIT', ''),
    (5, 68, '500RPKG', ''),
    (6, 16, '1000HLD', ''),
    (7, 16, '200HLD', ''),
    (8, 17, '500HTD', ''),
    (9, 18, '800BPD', ''),
    (10, 52, 'PFL1000', ''),
    (11, 52, 'PFL250', ''),
    (12, 53, '150WSP', ''),
    (13, 54, 'CFL400', ''),
    (14, 63, 'ACF400', ''),
    (15, 4, '100HPD', ''),
    (16, 5, '50MEM', ''),
    (17, 6, '200DLQD', ''),
    (18, 65, 'HOC600', '');

-- UnitName 'TEXT' means the value is shown without a unit; the unit of 'Base Price' is printed before the amount.
CREATE TABLE Specification (
    SpecificationID INTEGER PRIMARY KEY,
    SpecificationName TEXT NOT NULL,
    UnitName TEXT NOT NULL
);
INSERT INTO Specification (SpecificationID, SpecificationName, UnitName) VALUES
    (1, 'Base Price', '$'),
    (2, 'Rated Flow', 'SCFM'),
    (3, 'Maximum Working Pressure', 'psig'),
    (4, 'Pressure Dew Point', '°F'),
    (5, 'Replacement Element', 'TEXT'),
    (6, 'Digital Controller', 'TEXT'),
    (7, 'Differential Pressure Gauge', 'TEXT'),
    (8, 'Cooling Water Flow', 'GPM');

-- SpecType 3 is a model's specification; SpecType 2 is what the water-cooled version adds to it (its base price
-- first, so the price shown stays the model's). StandardFeatureFlag 'Y' rows are standard features, printed by name.
CREATE TABLE ProductSpecification (
    ProdID INTEGER NOT NULL REFERENCES Product (ProdID),
    SpecificationID INTEGER NOT NULL REFERENCES Specification (SpecificationID),
    SpecValue TEXT NOT NULL,
    StandardFeatureFlag TEXT NOT NULL CHECK (StandardFeatureFlag IN ('Y', 'N')),
    SpecType INTEGER NOT NULL,
    SortOrder INTEGER NOT NULL
);
INSERT INTO ProductSpecification (ProdID, SpecificationID, SpecValue, StandardFeatureFlag, SpecType, SortOrder) VALUES
    (1, 1, '2450', 'N', 3, 1), (1, 2, '250', 'N', 3, 2), (1, 3, '200', 'N', 3, 3), (1, 4, '38', 'N', 3, 4), (1, 6, 'Included', 'Y', 3, 5),
    (2, 1, '1250', 'N', 3, 1), (2, 2, '100', 'N', 3, 2), (2, 3, '200', 'N', 3, 3), (2, 4, '38', 'N', 3, 4), (2, 6, 'Included', 'Y', 3, 5),
    (3, 1, '1890', 'N', 3, 1), (3, 2, '150', 'N', 3, 2), (3, 3, '200', 'N', 3, 3), (3, 4, '38', 'N', 3, 4), (3, 6, 'Included', 'Y', 3, 5),
    (4, 1, '3400', 'N', 3, 1), (4, 2, '300', 'N', 3, 2), (4, 3, '200', 'N', 3, 3), (4, 4, '38', 'N', 3, 4), (4, 6, 'Included', 'Y', 3, 5),
    (5, 1, 'Con. Fac.', 'N', 3, 1), (5, 2, '500', 'N', 3, 2), (5, 3, '200', 'N', 3, 3), (5, 4, '38', 'N', 3, 4), (5, 6, 'Included', 'Y', 3, 5),
    (6, 1, '9800', 'N', 3, 1), (6, 2, '1000', 'N', 3, 2), (6, 3, '150', 'N', 3, 3), (6, 4, '-40', 'N', 3, 4), (6, 6, 'Included', 'Y', 3, 5),
    (7, 1, '3900', 'N', 3, 1), (7, 2, '200', 'N', 3, 2), (7, 3, '150', 'N', 3, 3), (7, 4, '-40', 'N', 3, 4), (7, 6, 'Included', 'Y', 3, 5),
    (8, 1, '8700', 'N', 3, 1), (8, 2, '500', 'N', 3, 2), (8, 3, '150', 'N', 3, 3), (8, 4, '-40', 'N', 3, 4), (8, 6, 'Included', 'Y', 3, 5),
    (9, 1, '14500', 'N', 3, 1), (9, 2, '800', 'N', 3, 2), (9, 3, '150', 'N', 3, 3), (9, 4, '-40', 'N', 3, 4), (9, 6, 'Included', 'Y', 3, 5),
    (10, 1, '640', 'N', 3, 1), (10, 2, '1000', 'N', 3, 2), (10, 3, '250', 'N', 3, 3), (10, 5, 'E1000', 'N', 3, 4), (10, 7, 'Included', 'Y', 3, 5),
    (11, 1, '210', 'N', 3, 1), (11, 2, '250', 'N', 3, 2), (11, 3, '250', 'N', 3, 3), (11, 5, 'E250', 'N', 3, 4), (11, 7, 'Included', 'Y', 3, 5),
    (12, 1, '160', 'N', 3, 1), (12, 2, '150', 'N', 3, 2), (12, 3, '250', 'N', 3, 3), (12, 5, 'E150', 'N', 3, 4), (12, 7, 'Included', 'Y', 3, 5),
    (13, 1, '330', 'N', 3, 1), (13, 2, '400', 'N', 3, 2), (13, 3, '250', 'N', 3, 3), (13, 5, 'E400', 'N', 3, 4), (13, 7, 'Included', 'Y', 3, 5),
    (14, 1, '420', 'N', 3, 1), (14, 2, '400', 'N', 3, 2), (14, 3, '250', 'N', 3, 3), (14, 5, 'E400', 'N', 3, 4), (14, 7, 'Included', 'Y', 3, 5),
    (15, 1, '5200', 'N', 3, 1), (15, 2, '100', 'N', 3, 2), (15, 3, '5000', 'N', 3, 3), (15, 4, '38', 'N', 3, 4), (15, 6, 'Included', 'Y', 3, 5),
    (16, 1, '1150', 'N', 3, 1), (16, 2, '50', 'N', 3, 2), (16, 3, '150', 'N', 3, 3), (16, 4, '-40', 'N', 3, 4), (16, 6, 'Included', 'Y', 3, 5),
    (17, 1, '2100', 'N', 3, 1), (17, 2, '200', 'N', 3, 2), (17, 3, '200', 'N', 3, 3), (17, 4, '50', 'N', 3, 4), (17, 6, 'Included', 'Y', 3, 5),
    (18, 1, '18900', 'N', 3, 1), (18, 2, '600', 'N', 3, 2), (18, 3, '150', 'N', 3, 3), (18, 4, '-40', 'N', 3, 4), (18, 6, 'Included', 'Y', 3, 5),
    (1, 1, '2450', 'N', 2, 1), (1, 8, '2.5', 'N', 2, 2),
    (2, 1, '1250', 'N', 2, 1), (2, 8, '1', 'N', 2, 2),
    (3, 1, '1890', 'N', 2, 1), (3, 8, '1.5', 'N', 2, 2),
    (4, 1, '3400', 'N', 2, 1), (4, 8, '3', 'N', 2, 2),
    (5, 1, 'Con. Fac.', 'N', 2, 1), (5, 8, '5', 'N', 2, 2);

-- The Quotation window handles types 1 (condenser), 10 (dew point) and 12 (replacement element) by their ids.
CREATE TABLE OptionalEquipmentType (
    OptionalEquipmentTypeID INTEGER PRIMARY KEY,
    OptionalEquipmentType TEXT NOT NULL,
    SortOrder INTEGER NOT NULL
);
INSERT INTO OptionalEquipmentType (OptionalEquipmentTypeID, OptionalEquipmentType, SortOrder) VALUES
    (1, 'Condenser', 1),
    (2, 'Drains', 2),
    (10, 'Dew Point', 3),
    (12, 'Replacement Element', 4);

CREATE TABLE OptionalEquipment (
    OEID INTEGER PRIMARY KEY,
    OptionalEquipmentName TEXT NOT NULL,
    OptionalEquipmentTypeID INTEGER NOT NULL REFERENCES OptionalEquipmentType (OptionalEquipmentTypeID)
);
INSERT INTO OptionalEquipment (OEID, OptionalEquipmentName, OptionalEquipmentTypeID) VALUES
    (1, 'Air Cooled', 1),
    (2, 'Water Cooled', 1),
    (3, 'Timer Drain', 2),
    (4, 'No-Loss Drain', 2),
    (5, 'Float Drain', 2),
    (6, '-40 °F', 10),
    (7, '-80 °F', 10),
    (8, '-100 °F', 10),
    (9, 'Element E250', 12),
    (10, 'Element E1000', 12),
    (11, 'Element E150', 12),
    (12, 'Element E400', 12);

-- Price is text (an amount, or 'Con. Fac.'); StandardOptionalEquipment 'Y' is preselected and priced in.
CREATE TABLE ProductOptionalEquipment (
    ProdID INTEGER NOT NULL REFERENCES Product (ProdID),
    OEID INTEGER NOT NULL REFERENCES OptionalEquipment (OEID),
    Price TEXT NOT NULL,
    StandardOptionalEquipment TEXT NOT NULL CHECK (StandardOptionalEquipment IN ('Y', 'N'))
);
INSERT INTO ProductOptionalEquipment (ProdID, OEID, Price, StandardOptionalEquipment) VALUES
    (1, 1, '0', 'N'), (1, 2, '450', 'N'), (1, 3, '0', 'Y'), (1, 4, '185', 'N'), (1, 5, '60', 'N'),
    (2, 1, '0', 'N'), (2, 2, '350', 'N'), (2, 3, '0', 'Y'), (2, 4, '185', 'N'), (2, 5, '60', 'N'),
    (3, 1, '0', 'N'), (3, 2, '400', 'N'),
    (4, 1, '0', 'N'), (4, 2, '500', 'N'),
    (5, 1, '0', 'N'), (5, 2, 'Con. Fac.', 'N'),
    (6, 6, '0', 'N'), (6, 7, '650', 'N'), (6, 8, '1200', 'N'),
    (7, 6, '0', 'N'), (7, 7, '400', 'N'), (7, 8, '750', 'N'),
    (8, 6, '0', 'N'), (8, 7, '600', 'N'), (8, 8, '1100', 'N'),
    (9, 6, '0', 'N'),
    (10, 10, '95', 'N'),
    (11, 9, '38', 'N'),
    (12, 11, '25', 'N'),
    (13, 12, '52', 'N'),
    (14, 12, '61', 'N');

-- Rows of one model that share InclusiveExclusive form a rule group. The Flag of the option the user picks decides:
-- 'Yes' selects the other members of its group, 'No' deselects them. Here the drains of 100RNC exclude each other.
CREATE TABLE OptionalEquipmentRule (
    ProdID INTEGER NOT NULL REFERENCES Product (ProdID),
    OEId INTEGER NOT NULL REFERENCES OptionalEquipment (OEID),
    InclusiveExclusive INTEGER NOT NULL,
    Flag TEXT NOT NULL CHECK (Flag IN ('Yes', 'No'))
);
INSERT INTO OptionalEquipmentRule (ProdID, OEId, InclusiveExclusive, Flag) VALUES
    (2, 3, 1, 'No'),
    (2, 4, 1, 'No'),
    (2, 5, 1, 'No');

-- The sizing inputs shown for a category, top-down. CondenserId 0 is shown for any condenser; the ambient
-- temperature of refrigerated dryers matters only when air cooled (1).
CREATE TABLE SizingCondition (
    SizingConditionID INTEGER PRIMARY KEY,
    CatId INTEGER NOT NULL REFERENCES Category (CatId),
    CondenserId INTEGER NOT NULL DEFAULT 0,
    SizingConditionName TEXT NOT NULL,
    UnitName TEXT NOT NULL,
    SortOrder INTEGER NOT NULL
);
INSERT INTO SizingCondition (SizingConditionID, CatId, CondenserId, SizingConditionName, UnitName, SortOrder) VALUES
    (1, 1, 0, 'Flow', 'SCFM', 1), (2, 1, 0, 'Inlet Pressure', 'psig', 2), (3, 1, 0, 'Inlet Temp', '°F', 3), (4, 1, 1, 'Ambient Temp', '°F', 4),
    (5, 3, 0, 'Flow', 'SCFM', 1), (6, 3, 0, 'Inlet Pressure', 'psig', 2), (7, 3, 0, 'Inlet Temp', '°F', 3), (8, 3, 0, 'Ambient Temp', '°F', 4),
    (9, 4, 0, 'Flow', 'SCFM', 1), (10, 4, 0, 'Inlet Pressure', 'psig', 2), (11, 4, 0, 'Inlet Temp', '°F', 3), (12, 4, 0, 'Ambient Temp', '°F', 4),
    (13, 5, 0, 'Flow', 'SCFM', 1), (14, 5, 0, 'Inlet Pressure', 'psig', 2), (15, 5, 0, 'Inlet Temp', '°F', 3), (16, 5, 0, 'Ambient Temp', '°F', 4);

-- Capacity of each model at 100 psig, 100 °F inlet and 100 °F ambient (scfm), and its pressure drop there (psi).
CREATE TABLE ProductRating (
    ProdID INTEGER PRIMARY KEY REFERENCES Product (ProdID),
    RatedFlow REAL NOT NULL,
    RatedPressureDrop REAL NOT NULL
);
INSERT INTO ProductRating (ProdID, RatedFlow, RatedPressureDrop) VALUES
    (1, 250, 3.0), (2, 100, 2.0), (3, 150, 2.5), (4, 300, 3.0), (5, 500, 3.5),
    (6, 1000, 4.0), (7, 200, 3.0), (8, 500, 3.5), (9, 800, 3.5),
    (10, 1000, 1.5), (11, 250, 1.0), (12, 150, 0.5), (13, 400, 1.5), (14, 400, 1.0),
    (15, 100, 3.0), (16, 50, 2.0), (17, 200, 2.0), (18, 600, 3.0);

-- Capacity factors of a category: interpolated linearly between the nearest keys of a kind and held at the end
-- values outside them; a kind without rows is 1. DewPoint keys: 1 = -40 °F, 2 = -80 °F, 3 = -100 °F.
CREATE TABLE CorrectionFactor (
    CatId INTEGER NOT NULL REFERENCES Category (CatId),
    FactorKind TEXT NOT NULL CHECK (FactorKind IN ('InletPressure', 'InletTemp', 'AmbientTemp', 'DewPoint')),
    KeyValue REAL NOT NULL,
    Factor REAL NOT NULL
);
INSERT INTO CorrectionFactor (CatId, FactorKind, KeyValue, Factor) VALUES
    (1, 'InletPressure', 50, 0.76), (1, 'InletPressure', 100, 1.00), (1, 'InletPressure', 150, 1.13), (1, 'InletPressure', 200, 1.22),
    (1, 'InletTemp', 80, 1.20), (1, 'InletTemp', 100, 1.00), (1, 'InletTemp', 120, 0.72),
    (1, 'AmbientTemp', 70, 1.10), (1, 'AmbientTemp', 100, 1.00), (1, 'AmbientTemp', 113, 0.88),
    (3, 'InletPressure', 60, 0.65), (3, 'InletPressure', 100, 1.00), (3, 'InletPressure', 150, 1.35),
    (3, 'InletTemp', 80, 1.10), (3, 'InletTemp', 100, 1.00), (3, 'InletTemp', 120, 0.60),
    (3, 'DewPoint', 1, 1.00), (3, 'DewPoint', 2, 0.85), (3, 'DewPoint', 3, 0.70),
    (4, 'InletPressure', 50, 0.71), (4, 'InletPressure', 100, 1.00), (4, 'InletPressure', 150, 1.22), (4, 'InletPressure', 200, 1.41),
    (5, 'InletPressure', 50, 0.70), (5, 'InletPressure', 100, 1.00), (5, 'InletPressure', 150, 1.25),
    (5, 'InletTemp', 100, 1.00), (5, 'InletTemp', 200, 0.55);
