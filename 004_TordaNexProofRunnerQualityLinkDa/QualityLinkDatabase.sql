-- Creates the QualityLink database schema that QualityLinkDbModel maps (SQL Server 2012 or later).
-- Run it in an empty database, e.g.: sqlcmd -S SERVER -d QualityLink -i QualityLinkDatabase.sql
CREATE TABLE dbo.Article (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    ArticleNumber nvarchar(max) NULL,
    Description nvarchar(max) NULL);

CREATE TABLE dbo.OrderData (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    OrderIdentifier nvarchar(max) NULL,
    CreationDate datetime2 NOT NULL,
    NoOfItemsToProduce bigint NOT NULL,
    ArticleId uniqueidentifier NOT NULL CONSTRAINT FK_OrderData_Article REFERENCES dbo.Article (Id));

CREATE TABLE dbo.Section (
    Id uniqueidentifier NOT NULL PRIMARY KEY,
    OrderDataId uniqueidentifier NOT NULL CONSTRAINT FK_Section_OrderData REFERENCES dbo.OrderData (Id),
    SectionIdentifier nvarchar(max) NULL,
    SectionNumber int NOT NULL,
    PrintStartDate datetime2 NULL,
    PrintEndDate datetime2 NULL,
    ISRFilename nvarchar(max) NULL,
    Archived bit NOT NULL);

CREATE TABLE dbo.StatusType (
    Id int NOT NULL PRIMARY KEY,
    State nvarchar(max) NULL);

CREATE TABLE dbo.LaneSection (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SectionId uniqueidentifier NOT NULL CONSTRAINT FK_LaneSection_Section REFERENCES dbo.Section (Id),
    LaneIndex int NULL,
    StatusTypeId int NOT NULL CONSTRAINT FK_LaneSection_StatusType REFERENCES dbo.StatusType (Id),
    FinishingStartDate datetime2 NULL,
    FinishingEndDate datetime2 NULL,
    LaneDisabled bit NOT NULL);

CREATE TABLE dbo.SyncMark (
    Id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    LaneSectionId bigint NOT NULL CONSTRAINT FK_SyncMark_LaneSection REFERENCES dbo.LaneSection (Id),
    Content nvarchar(max) NULL);

CREATE TABLE dbo.PrintedLane (
    LaneSectionId bigint NOT NULL PRIMARY KEY CONSTRAINT FK_PrintedLane_LaneSection REFERENCES dbo.LaneSection (Id),
    NoOfItemsProduced bigint NOT NULL, NoOfGoodItems bigint NOT NULL, NoOfBadItems bigint NOT NULL, NoOfNotInspectedItems bigint NOT NULL);

CREATE TABLE dbo.QualifiedLane (
    LaneSectionId bigint NOT NULL PRIMARY KEY CONSTRAINT FK_QualifiedLane_LaneSection REFERENCES dbo.LaneSection (Id),
    NoOfItemsProduced bigint NOT NULL, NoOfGoodItems bigint NOT NULL, NoOfBadItems bigint NOT NULL, NoOfNotInspectedItems bigint NOT NULL);

CREATE TABLE dbo.FinishedLane (
    LaneSectionId bigint NOT NULL PRIMARY KEY CONSTRAINT FK_FinishedLane_LaneSection REFERENCES dbo.LaneSection (Id),
    NoOfItemsProduced bigint NOT NULL, NoOfGoodItems bigint NOT NULL, NoOfBadItems bigint NOT NULL, NoOfNotInspectedItems bigint NOT NULL);

CREATE TABLE dbo.DatabaseInfo (
    Version nvarchar(450) NOT NULL PRIMARY KEY);
GO

-- Per section: the lanes' status range and the summed counts of each stage.
CREATE VIEW dbo.SectionStatistics AS
SELECT s.Id AS SectionId, s.SectionIdentifier, s.SectionNumber,
       MIN(l.StatusTypeId) AS MinStatus, MAX(l.StatusTypeId) AS MaxStatus, s.PrintStartDate AS StartDate,
       o.Id AS OrderDataId, o.OrderIdentifier, o.NoOfItemsToProduce,
       SUM(p.NoOfItemsProduced) AS NoOfProducedItemsAfterPrint, SUM(p.NoOfGoodItems) AS NoOfGoodItemsAfterPrint,
       SUM(p.NoOfBadItems) AS NoOfBadItemsAfterPrint, SUM(p.NoOfNotInspectedItems) AS NoOfNotInspectedItemsAfterPrint,
       SUM(q.NoOfItemsProduced) AS NoOfProducedItemsAfterQualify, SUM(q.NoOfGoodItems) AS NoOfGoodItemsAfterQualify,
       SUM(q.NoOfBadItems) AS NoOfBadItemsAfterQualify, SUM(q.NoOfNotInspectedItems) AS NoOfNotInspectedItemsAfterQualify,
       SUM(f.NoOfItemsProduced) AS NoOfProducedItemsAfterFinish, SUM(f.NoOfGoodItems) AS NoOfGoodItemsAfterFinish,
       SUM(f.NoOfBadItems) AS NoOfBadItemsAfterFinish, SUM(f.NoOfNotInspectedItems) AS NoOfNotInspectedItemsAfterFinish,
       s.ISRFilename
FROM dbo.Section s
JOIN dbo.OrderData o ON o.Id = s.OrderDataId
LEFT JOIN dbo.LaneSection l ON l.SectionId = s.Id
LEFT JOIN dbo.PrintedLane p ON p.LaneSectionId = l.Id
LEFT JOIN dbo.QualifiedLane q ON q.LaneSectionId = l.Id
LEFT JOIN dbo.FinishedLane f ON f.LaneSectionId = l.Id
GROUP BY s.Id, s.SectionIdentifier, s.SectionNumber, s.PrintStartDate, o.Id, o.OrderIdentifier, o.NoOfItemsToProduce, s.ISRFilename;
GO

-- Per order: the same figures over all its sections.
CREATE VIEW dbo.OrderStatistics AS
SELECT o.Id AS OrderId, o.OrderIdentifier, a.ArticleNumber, o.CreationDate AS StartDate,
       MIN(st.MinStatus) AS MinStatus, MAX(st.MaxStatus) AS MaxStatus, o.NoOfItemsToProduce,
       SUM(st.NoOfProducedItemsAfterPrint) AS NoOfProducedItemsAfterPrint, SUM(st.NoOfGoodItemsAfterPrint) AS NoOfGoodItemsAfterPrint,
       SUM(st.NoOfBadItemsAfterPrint) AS NoOfBadItemsAfterPrint, SUM(st.NoOfNotInspectedItemsAfterPrint) AS NoOfNotInspectedItemsAfterPrint,
       SUM(st.NoOfProducedItemsAfterQualify) AS NoOfProducedItemsAfterQualify, SUM(st.NoOfGoodItemsAfterQualify) AS NoOfGoodItemsAfterQualify,
       SUM(st.NoOfBadItemsAfterQualify) AS NoOfBadItemsAfterQualify, SUM(st.NoOfNotInspectedItemsAfterQualify) AS NoOfNotInspectedItemsAfterQualify,
       SUM(st.NoOfProducedItemsAfterFinish) AS NoOfProducedItemsAfterFinish, SUM(st.NoOfGoodItemsAfterFinish) AS NoOfGoodItemsAfterFinish,
       SUM(st.NoOfBadItemsAfterFinish) AS NoOfBadItemsAfterFinish, SUM(st.NoOfNotInspectedItemsAfterFinish) AS NoOfNotInspectedItemsAfterFinish
FROM dbo.OrderData o
JOIN dbo.Article a ON a.Id = o.ArticleId
LEFT JOIN dbo.SectionStatistics st ON st.OrderDataId = o.Id
GROUP BY o.Id, o.OrderIdentifier, a.ArticleNumber, o.CreationDate, o.NoOfItemsToProduce;
GO

INSERT INTO dbo.StatusType (Id, State) VALUES
    (0, 'Registered'), (1, 'Started'), (2, 'Printed'), (3, 'Qualified'), (4, 'Finished'), (7, 'Trashed');
INSERT INTO dbo.DatabaseInfo (Version) VALUES ('1.0');
GO
