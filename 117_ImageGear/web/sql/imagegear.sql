-- Schema of the SQL image data provider's database: the paths of the document images (which lie
-- in the provider's image folder) and the documents' annotations, by document name. The
-- provider's commands are set in its configuration (see the README).

CREATE TABLE ImageGearImages (
    ImageName nvarchar(260) NOT NULL PRIMARY KEY,
    ImagePath nvarchar(260) NULL
);

CREATE TABLE ImageGearArt (
    ImageName nvarchar(260) NOT NULL PRIMARY KEY,
    ArtXml ntext NULL
);
