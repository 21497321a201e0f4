-- Seed of the save database: one table per Table_* class, then the starting rows
CREATE TABLE Table_PlayerData (ID INTEGER PRIMARY KEY, TotalDis REAL, Coin INTEGER, CurrentVehicleID INTEGER);
CREATE TABLE Table_VehicleUnlock (ID INTEGER PRIMARY KEY, Unlock INTEGER);
CREATE TABLE Table_VehiclePart (ID INTEGER PRIMARY KEY, PartNum INTEGER);
CREATE TABLE Table_VehicleUnitUpgrade (PKey INTEGER PRIMARY KEY, UnitLv INTEGER, MaterialNumList TEXT);
CREATE TABLE Table_MaterialHave (ID INTEGER PRIMARY KEY, HaveNum INTEGER);
CREATE TABLE Table_CollectionPartGet (ID INTEGER PRIMARY KEY, UseNum INTEGER);
CREATE TABLE Table_RemoveAds (ID INTEGER PRIMARY KEY, RemoveAds INTEGER);
CREATE TABLE Table_MC_ScenePath (ID INTEGER PRIMARY KEY, CompleteTimes INTEGER, BestValue REAL);
CREATE TABLE Table_MC_RoadBlock (ID INTEGER PRIMARY KEY, CompleteTimes INTEGER, BestValue REAL);
CREATE TABLE Table_MC_MountainTraffic (ID INTEGER PRIMARY KEY, CompleteTimes INTEGER, BestValue REAL);
CREATE TABLE Table_MC_OpenBridge (ID INTEGER PRIMARY KEY, CompleteTimes INTEGER, BestValue REAL);
INSERT INTO Table_PlayerData (ID, TotalDis, Coin, CurrentVehicleID) VALUES (1, 0, 1000, 1);
INSERT INTO Table_VehicleUnlock (ID, Unlock) VALUES (1, 1);
