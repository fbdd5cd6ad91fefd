-- FenmelinReporting: the MySQL (MariaDB) reporting database that SyncDatabase.cs fills (setting
-- TargetConnectionString). sync_table lists the tables to copy, in order (first column the
-- table name, second its order). Each copied table has the source table's columns of the same
-- names, the source's sync_timestamp and data_source (setting DataSource, the machine the rows
-- came from); a row is keyed by its source id and its data source.

CREATE TABLE sync_table (
    table_name varchar(64) NOT NULL PRIMARY KEY,
    order_id int NOT NULL
);

INSERT INTO sync_table (table_name, order_id) VALUES
    ('RECIPE_EXECUTION', 1), ('TASK_EXECUTION', 2), ('DUT_ID', 3), ('IV_TEST_EXECUTION', 4),
    ('IV_RESULT', 5), ('IV_DATA', 6), ('IV_ANALYSIS', 7);

CREATE TABLE RECIPE_EXECUTION (
    RECIPE_EXECUTION_ID int NOT NULL,
    RECIPE_ID int NOT NULL,
    CHAMBER_ID int NOT NULL,
    RECIPE_EXECUTION_TIMESTAMP datetime(3) NOT NULL,
    sync_timestamp datetime(3) NULL,
    data_source varchar(100) NOT NULL,
    PRIMARY KEY (data_source, RECIPE_EXECUTION_ID)
);

CREATE TABLE TASK_EXECUTION (
    TASK_EXECUTION_ID int NOT NULL,
    RECIPE_EXECUTION_ID int NOT NULL,
    TASK_ID int NOT NULL,
    TASK_STATUS_ID int NOT NULL,
    TASK_EXECUTION_TIMESTAMP datetime(3) NOT NULL,
    sync_timestamp datetime(3) NULL,
    data_source varchar(100) NOT NULL,
    PRIMARY KEY (data_source, TASK_EXECUTION_ID)
);

CREATE TABLE DUT_ID (
    TASK_EXECUTION_ID int NOT NULL,
    CHAMBER_LOCATION_ID int NOT NULL,
    DUT_ID varchar(100) NULL,
    DUT_ID_TIMESTAMP datetime(3) NOT NULL,
    sync_timestamp datetime(3) NULL,
    data_source varchar(100) NOT NULL,
    PRIMARY KEY (data_source, TASK_EXECUTION_ID, CHAMBER_LOCATION_ID)
);

CREATE TABLE IV_TEST_EXECUTION (
    IV_TEST_EXECUTION_ID int NOT NULL,
    IV_SYSTEM_CHANNEL_ID int NULL,
    TASK_EXECUTION_ID int NULL,
    DUT_ID varchar(100) NULL,
    CHAMBER_DUT_LOCATION int NULL,
    IV_TEST_EXECUTION_TIMESTAMP datetime(3) NOT NULL,
    sync_timestamp datetime(3) NULL,
    data_source varchar(100) NOT NULL,
    PRIMARY KEY (data_source, IV_TEST_EXECUTION_ID)
);

CREATE TABLE IV_RESULT (
    IV_RESULT_ID int NOT NULL,
    IV_TEST_EXECUTION_ID int NULL,
    IV_RESULT_TIMESTAMP datetime(3) NOT NULL,
    MODULE_TEMPERATURE double NULL,
    CHAMBER_LIGHT_INTENSITY double NULL,
    REF_CELL_VOLTAGE double NULL,
    REF_CELL_CURRENT double NULL,
    REF_CELL_RTD_3_WIRE_RESISTANCE double NULL,
    REF_CELL_RTD_4_WIRE_RESISTANCE double NULL,
    REF_CELL_TC_TEMPERATURE double NULL,
    REF_CELL_CALIBRATED_TEMPERATURE double NULL,
    sync_timestamp datetime(3) NULL,
    data_source varchar(100) NOT NULL,
    PRIMARY KEY (data_source, IV_RESULT_ID)
);

CREATE TABLE IV_DATA (
    IV_DATA_ID int NOT NULL,
    IV_RESULT_ID int NOT NULL,
    I double NULL,
    V double NULL,
    I_MEASUREMENT_SCALE int NULL,
    V_MEASUREMENT_SCALE int NULL,
    ERROR_CODE int NULL,
    IV_DATA_TIMESTAMP datetime(3) NOT NULL,
    sync_timestamp datetime(3) NULL,
    data_source varchar(100) NOT NULL,
    PRIMARY KEY (data_source, IV_DATA_ID)
);

CREATE TABLE IV_ANALYSIS (
    IV_ANALYSIS_ID int NOT NULL,
    IV_ANALYSIS_TYPE varchar(50) NULL,
    IV_ANALYSIS_TIMESTAMP datetime(3) NOT NULL,
    IV_RESULT_ID int NULL,
    ISC double NULL,
    VOC double NULL,
    PMAX double NULL,
    VMAX double NULL,
    IMAX double NULL,
    VMAXP double NULL,
    IMAXP double NULL,
    RSC double NULL,
    ROC double NULL,
    FILL_FACTOR double NULL,
    EFFICIENCY double NULL,
    sync_timestamp datetime(3) NULL,
    data_source varchar(100) NOT NULL,
    PRIMARY KEY (data_source, IV_ANALYSIS_ID)
);
