-- Fenmelin: the chamber program's database (setting DB_CONNECTION, Database=Fenmelin).
-- Also holds the tables of the SMS/RDE logger (setting AcquisitionDatabaseConnectionString,
-- which names no database), the ModCal reporter, the recipe explorer, and the procedures
-- called through DUT_ID_POPULATION_CONNECTION_STRING and the analyzers' serverConnection.
-- Column types follow how the code reads each column: int, float, bit, datetime, nvarchar.

-- Chamber and sensors (Chamber.cs, ChamberStatusUpdate.cs)

CREATE TABLE CHAMBER (
    CHAMBER_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CHAMBER_CUSTOMER_NAME nvarchar(100) NULL,
    -- Read with GetInt32 by PreTestConditioning; -1 means "no scan-station equipment".
    CHAMBER_EQUIPMENT_ID int NULL DEFAULT -1,
    CHAMBER_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE SETUP_SENSOR_TYPE (
    SENSOR_TYPE_ID int NOT NULL PRIMARY KEY,
    SENSOR_TYPE_NAME nvarchar(100) NULL
)
GO

CREATE TABLE CHAMBER_LOCATION (
    CHAMBER_LOCATION_ID int NOT NULL PRIMARY KEY,
    CHAMBER_LOCATION_NAME nvarchar(100) NULL
)
GO

CREATE TABLE SENSOR (
    SENSOR_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SENSOR_TYPE_ID int NULL,
    CHAMBER_LOCATION_ID int NULL,
    CHAMBER_ID int NOT NULL,
    SENSOR_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE IV_SYSTEM_FAULT (
    IV_SYSTEM_FAULT_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IV_SYSTEM_ID int NULL,
    -- The code writes the IvFaultCode enum name, not a number.
    IV_SYSTEM_FAULT_CODE_ID nvarchar(100) NULL,
    IV_SYSTEM_CHANNEL_INDEX int NULL,
    IV_SYSTEM_FAULT_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE CHAMBER_EVENT (
    CHAMBER_EVENT_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CHAMBER_EVENT_CODE nvarchar(50) NOT NULL,
    CHAMBER_EVENT_DESCRIPTION nvarchar(255) NULL,
    CHAMBER_EVENT_TIMESTAMP datetime NOT NULL,
    TASK_EXECUTION_ID int NULL
)
GO

CREATE TABLE CHAMBER_STATUS_UPDATE (
    CHAMBER_STATUS_UPDATE_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CHAMBER_STATUS_UPDATE_TIMESTAMP datetime NOT NULL,
    TASK_EXECUTION_ID int NULL,
    ENABLED_DUT_THERMOCOUPLES nvarchar(255) NULL,
    UV_ACCUMULATION float NULL
)
GO

CREATE TABLE SENSOR_READING (
    SENSOR_READING_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CHAMBER_STATUS_UPDATE_ID int NULL,
    SENSOR_READING_TIMESTAMP datetime NOT NULL,
    SENSOR_ID int NULL,
    SENSOR_VALUE float NULL
)
GO

-- BALLAST and BALLAST_STATUS are optional for the code (it looks them up in sys.tables).
CREATE TABLE BALLAST (
    BALLAST_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CHAMBER_ID int NOT NULL,
    BALLAST_INDEX int NOT NULL,
    BALLAST_NAME nvarchar(50) NULL,
    BALLAST_ROW int NULL,
    BALLAST_COLUMN int NULL,
    BALLAST_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE BALLAST_STATUS (
    BALLAST_STATUS_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    CHAMBER_STATUS_UPDATE_ID int NULL,
    BALLAST_ID int NULL,
    BALLAST_STATE int NULL,
    BALLAST_ERROR int NULL,
    BALLAST_POWER float NULL,
    BALLAST_STATUS_TIMESTAMP datetime NOT NULL
)
GO

-- Recipes, tasks and profiles (Recipe.cs, Task.cs, TemperatureProfile.cs, RecipeDownloadForm.cs,
-- PLC/VirtualPlc.cs, RecipeStateMachine.cs)

CREATE TABLE SETUP_TASK_STATUS (
    TASK_STATUS_ID int NOT NULL PRIMARY KEY,
    -- Must equal the PlcTaskState enum member names (PlcTaskState.cs).
    TASK_STATUS_NAME nvarchar(50) NOT NULL
)
GO

CREATE TABLE RECIPE (
    RECIPE_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RECIPE_NAME nvarchar(100) NULL,
    RECIPE_VERSION int NOT NULL,
    RECIPE_ARCHIVED bit NOT NULL DEFAULT 0,
    RECIPE_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE TASK (
    TASK_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RECIPE_ID int NOT NULL,
    ORDER_ID int NOT NULL,
    TASK_DESCRIPTION nvarchar(255) NULL,
    TASK_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE SETUP_TASK_CONFIGURATION_TYPE (
    TASK_CONFIGURATION_TYPE_ID int NOT NULL PRIMARY KEY,
    TASK_CONFIGURATION_TYPE_NAME nvarchar(50) NOT NULL
)
GO

CREATE TABLE SETUP_COMPARISON_TYPE (
    COMPARISON_TYPE_ID int NOT NULL PRIMARY KEY,
    COMPARISON_TYPE_NAME nvarchar(50) NOT NULL
)
GO

CREATE TABLE SETUP_PARAMETER (
    PARAMETER_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PARAMETER_NAME nvarchar(100) NOT NULL,
    PARAMETER_UNITS nvarchar(50) NULL,
    PARAMETER_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE TASK_CONFIGURATION (
    TASK_CONFIGURATION_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TASK_ID int NOT NULL,
    TASK_CONFIGURATION_TYPE_ID int NOT NULL,
    PARAMETER_ID int NOT NULL,
    TASK_CONFIGURATION_VALUE nvarchar(255) NULL,
    COMPARISON_TYPE_ID int NOT NULL,
    TASK_CONFIGURATION_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE SETUP_PROFILE_TYPE (
    PROFILE_TYPE_ID int NOT NULL PRIMARY KEY,
    PROFILE_TYPE_NAME nvarchar(50) NOT NULL
)
GO

-- PROFILE and TASK_PROFILE are written by Profile.InsertProfile.
CREATE TABLE PROFILE (
    PROFILE_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PROFILE_NAME nvarchar(100) NULL,
    PROFILE_TYPE_ID int NULL
)
GO

CREATE TABLE TASK_PROFILE (
    TASK_ID int NOT NULL,
    PROFILE_ID int NOT NULL,
    PRIMARY KEY (TASK_ID, PROFILE_ID)
)
GO

-- Written and read by IVProfile.cs; the two times are TimeSpan text.
CREATE TABLE IV_PROFILE (
    PROFILE_ID int NOT NULL PRIMARY KEY,
    IV_PROFILE_CHANNEL int NULL,
    IV_PROFILE_START_VOLTAGE float NULL,
    IV_PROFILE_END_VOLTAGE float NULL,
    IV_PROFILE_NUMBER_OF_POINTS int NULL,
    IV_PROFILE_CURRENT_LIMIT_SINKING float NULL,
    IV_PROFILE_CURRENT_LIMIT_SOURCING float NULL,
    IV_PROFILE_TIME_BETWEEN nvarchar(50) NULL,
    IV_PROFILE_INTERVAL_SWEEPS bit NULL,
    IV_PROFILE_SWEEP_INTERVAL nvarchar(50) NULL,
    IV_PROFILE_SAMPLES_PER_UPDATE int NULL,
    IV_PROFILE_AVERAGING_TIME int NULL,
    IV_PROFILE_MODE nvarchar(50) NULL,
    IV_PROFILE_ANALYSIS nvarchar(50) NULL,
    IV_PROFILE_TRACKING_MODE_VALUE float NULL,
    IV_PROFILE_MODULE_AREA float NULL,
    IV_PROFILE_MPPT_SWEEP_PERCENT float NULL,
    IV_PROFILE_VOLTAGE_SCALE int NULL,
    IV_PROFILE_CURRENT_SCALE int NULL,
    IV_PROFILE_LOWEST_AUTOSCALE int NULL,
    IV_PROFILE_TESTER_SINK bit NULL,
    IV_PROFILE_TEMPERATURE_SENSOR int NULL
)
GO

CREATE TABLE TEMPERATURE_PROFILE (
    PROFILE_ID int NOT NULL PRIMARY KEY,
    SETPOINT float NULL,
    PROFILE_STARTPOINT float NULL,
    -- Written as a TimeSpan parameter, read back as a string and parsed with TimeSpan.Parse.
    PROFILE_RAMPTIME nvarchar(50) NULL,
    PROFILE_ISRAMP bit NULL,
    PROFILE_SETPOINT_TOLERANCE float NULL,
    TEMPERATURE_PROFILE_TIMESTAMP datetime NOT NULL
)
GO

-- Executions (RecipeStateMachine.cs, SolrizoIv.cs)

CREATE TABLE RECIPE_EXECUTION (
    RECIPE_EXECUTION_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RECIPE_ID int NOT NULL,
    CHAMBER_ID int NOT NULL,
    RECIPE_EXECUTION_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE TASK_EXECUTION (
    TASK_EXECUTION_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RECIPE_EXECUTION_ID int NOT NULL,
    TASK_ID int NOT NULL,
    TASK_STATUS_ID int NOT NULL,
    TASK_EXECUTION_TIMESTAMP datetime NOT NULL
)
GO

-- CHAMBER_LOCATION_ID here is the DUT location number (1, 2, ...), not a sensor location.
CREATE TABLE DUT_ID (
    TASK_EXECUTION_ID int NOT NULL,
    CHAMBER_LOCATION_ID int NOT NULL,
    DUT_ID nvarchar(100) NULL,
    DUT_ID_TIMESTAMP datetime NOT NULL,
    PRIMARY KEY (TASK_EXECUTION_ID, CHAMBER_LOCATION_ID)
)
GO

CREATE TABLE IV_SYSTEM (
    IV_SYSTEM_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IV_SYSTEM_IP nvarchar(50) NULL,
    IV_SYSTEM_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE IV_SYSTEM_CHANNEL (
    IV_SYSTEM_CHANNEL_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IV_SYSTEM_ID int NOT NULL,
    CHANNEL_INDEX int NOT NULL,
    IV_SYSTEM_CHANNEL_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE IV_TEST_EXECUTION (
    IV_TEST_EXECUTION_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IV_SYSTEM_CHANNEL_ID int NULL,
    TASK_EXECUTION_ID int NULL,
    DUT_ID nvarchar(100) NULL,
    CHAMBER_DUT_LOCATION int NULL,
    IV_TEST_EXECUTION_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE IV_TEST_PARAMETER (
    IV_TEST_PARAMETER_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IV_TEST_EXECUTION_ID int NULL,
    PARAMETER_ID int NULL,
    IV_TEST_PARAMETER_VALUE nvarchar(255) NULL,
    IV_TEST_PARAMETER_TIMESTAMP datetime NOT NULL
)
GO

CREATE TABLE IV_RESULT (
    IV_RESULT_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IV_TEST_EXECUTION_ID int NULL,
    IV_RESULT_TIMESTAMP datetime NOT NULL,
    MODULE_TEMPERATURE float NULL,
    CHAMBER_LIGHT_INTENSITY float NULL,
    REF_CELL_VOLTAGE float NULL,
    REF_CELL_CURRENT float NULL,
    REF_CELL_RTD_3_WIRE_RESISTANCE float NULL,
    REF_CELL_RTD_4_WIRE_RESISTANCE float NULL,
    REF_CELL_TC_TEMPERATURE float NULL,
    REF_CELL_CALIBRATED_TEMPERATURE float NULL
)
GO

CREATE TABLE IV_DATA (
    IV_DATA_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IV_RESULT_ID int NOT NULL,
    I float NULL,
    V float NULL,
    I_MEASUREMENT_SCALE int NULL,
    V_MEASUREMENT_SCALE int NULL,
    ERROR_CODE int NULL,
    IV_DATA_TIMESTAMP datetime NOT NULL
)
GO

-- Analysis (DataAnalyzer.cs, AnalysisParameter.cs, ReportGenerator.cs)

CREATE TABLE IV_ANALYSIS (
    IV_ANALYSIS_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IV_ANALYSIS_TYPE nvarchar(50) NULL,
    IV_ANALYSIS_TIMESTAMP datetime NOT NULL,
    IV_RESULT_ID int NULL,
    ISC float NULL,
    VOC float NULL,
    PMAX float NULL,
    VMAX float NULL,
    IMAX float NULL,
    VMAXP float NULL,
    IMAXP float NULL,
    RSC float NULL,
    ROC float NULL,
    FILL_FACTOR float NULL,
    EFFICIENCY float NULL
)
GO

CREATE TABLE IV_ANALYSIS_PARAMETER (
    IV_ANALYSIS_PARAMETER_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    IV_ANALYSIS_ID int NULL,
    PARAMETER_ID int NULL,
    IV_ANALYSIS_PARAMETER_INITIAL_VALUE nvarchar(50) NULL,
    IV_ANALYSIS_PARAMETER_FIT int NULL,
    IV_ANALYSIS_PARAMETER_FIT_VALUE float NULL,
    IV_ANALYSIS_PARAMETER_FIT_VALUE_STRING nvarchar(50) NULL,
    IV_ANALYSIS_PARAMETER_TIMESTAMP datetime NOT NULL
)
GO

-- Module calibration reporter (UI/ModcalReporter.cs)

CREATE TABLE MODULE_TYPE (
    MODULE_TYPE_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MODULE_TYPE_NAME nvarchar(100) NULL,
    ISC_TEMP_COEFFICIENT float NULL,
    VOC_TEMP_COEFFICIENT float NULL,
    PMAX_TEMP_COEFFICIENT float NULL,
    IS_DUT bit NULL,
    IS_REF bit NULL
)
GO

CREATE TABLE SPECTRAL_MISMATCH (
    SPECTRAL_MISMATCH_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SPECTRAL_MISMATCH_NAME nvarchar(100) NULL,
    SPECTRAL_MISMATCH_VALUE float NULL
)
GO

CREATE TABLE MOD_CAL_REFERENCE_DATA (
    REFERENCE_DATA_ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MODULE_TYPE_ID int NOT NULL,
    REFERENCE_DATA_TIMESTAMP datetime NOT NULL,
    IV_RESULT_ID int NOT NULL,
    CALIBRATED_ISC float NOT NULL
)
GO

-- Logins and permissions (ActionsPermissionsManager.cs)

CREATE TABLE SECURITY_LEVEL_ID (
    SECURITY_LEVEL_ID int NOT NULL PRIMARY KEY,
    SECURITY_LEVEL_DESCRIPTION nvarchar(100) NULL
)
GO

CREATE TABLE LOGIN_ID (
    LOGIN_ID nvarchar(50) NOT NULL PRIMARY KEY,
    -- string.GetHashCode() of the password, as an int.
    PASSWORD_HASH int NOT NULL,
    SECURITY_LEVEL_ID int NOT NULL,
    IS_DEFAULT_LOGIN bit NOT NULL DEFAULT 0
)
GO

CREATE TABLE SETUP_ACTION_ID (
    ACTION_ID nvarchar(50) NOT NULL PRIMARY KEY,
    ACTION_DESCRIPTION nvarchar(255) NULL,
    SECURITY_LEVEL_ID int NULL
)
GO

-- Column headers and drop-down lookups of Database/DataWindow.cs (Database/ColumnIdCache.cs).
CREATE TABLE SETUP_COLUMN_ID (
    COLUMN_ID nvarchar(128) NOT NULL PRIMARY KEY,
    COLUMN_NAME nvarchar(128) NULL,
    LOOKUP_TABLE_NAME nvarchar(128) NULL,
    LOOKUP_TABLE_ID_COLUMN nvarchar(128) NULL,
    LOOKUP_TABLE_DISPLAY_COLUMN nvarchar(128) NULL,
    WHERE_CLAUSE nvarchar(1000) NULL
)
GO

-- Soiling monitoring station / RDE logger (SMS/SoilingMonitoringStation.cs, SMS/SmsTabPage.cs).
-- The code names these tables and columns in lower case and reads them back in lower case.

CREATE TABLE rde_group (
    rde_group_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    rde_group_name nvarchar(100) NULL,
    rde_group_description nvarchar(255) NULL,
    rde_group_timestamp datetime NOT NULL
)
GO

CREATE TABLE rde (
    rde_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    rde_group_id int NULL,
    ip_address nvarchar(50) NULL,
    rde_name nvarchar(100) NULL,
    rde_description nvarchar(255) NULL,
    rde_timestamp datetime NULL,
    is_reference bit NULL,
    serial_number nvarchar(50) NULL,
    pcba_serial_number nvarchar(50) NULL,
    firmware_version nvarchar(50) NULL
)
GO

CREATE TABLE rde_history (
    rde_history_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    rde_id int NOT NULL,
    ip_address nvarchar(50) NULL,
    rde_description nvarchar(255) NULL,
    is_reference bit NULL,
    serial_number nvarchar(50) NULL,
    pcba_serial_number nvarchar(50) NULL,
    firmware_version nvarchar(50) NULL,
    rde_history_timestamp datetime NOT NULL
)
GO

CREATE TABLE rde_group_result (
    rde_group_result_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    rde_group_id int NOT NULL,
    rde_group_result_timestamp datetime NOT NULL
)
GO

CREATE TABLE rde_result (
    rde_result_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    rde_group_result_id int NULL,
    rde_id int NULL,
    irradiance float NULL,
    amperage float NULL,
    temperature float NULL,
    irradiance_ratio float NULL,
    power_index_ratio float NULL,
    maximum_power float NULL,
    rde_result_timestamp datetime NOT NULL
)
GO

CREATE TABLE wash_station_sensor (
    wash_station_sensor_id int NOT NULL PRIMARY KEY,
    wash_station_sensor_name nvarchar(100) NULL,
    -- Must equal the Tag of the washer check boxes: WATER_FLOW, WATER_LEVEL, SOAP_FLOW, SOAP_LEVEL.
    wash_station_sensor_software_key nvarchar(50) NOT NULL,
    order_id int NULL
)
GO

CREATE TABLE wash_station_event_type (
    wash_station_event_type_id int NOT NULL PRIMARY KEY,
    wash_station_event_type_software_key nvarchar(50) NOT NULL,
    wash_station_event_type_description nvarchar(255) NULL,
    wash_station_sensor_id int NULL,
    graph_value float NULL
)
GO

CREATE TABLE wash_station_event (
    wash_station_event_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    rde_id int NULL,
    wash_station_event_type_id int NULL,
    occurred_at_software_startup bit NULL,
    wash_station_event_timestamp datetime NOT NULL
)
GO

-- Setup rows the code depends on

-- One row per PlcTaskState member; RecipeStateMachine looks the id up by the enum name.
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (0, 'IDLE');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (1, 'STARTING');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (2, 'STARTUP_COMPLETED');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (3, 'RUNNING');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (4, 'PAUSED');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (5, 'ENDED');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (6, 'ABORTED');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (7, 'ERROR');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (8, 'COUNTDOWN');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (9, 'READING_SENSOR');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (10, 'WAITING_FOR_IV');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (11, 'IN_PROGRESS');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (12, 'DONE');
INSERT INTO SETUP_TASK_STATUS (TASK_STATUS_ID, TASK_STATUS_NAME) VALUES (13, 'UNKNOWN');
GO

-- Sensor types named in Chamber.SetChamberSensors.
INSERT INTO SETUP_SENSOR_TYPE (SENSOR_TYPE_ID, SENSOR_TYPE_NAME) VALUES (1, 'Thermocouple');
INSERT INTO SETUP_SENSOR_TYPE (SENSOR_TYPE_ID, SENSOR_TYPE_NAME) VALUES (2, 'Intensity Sensor');
INSERT INTO SETUP_SENSOR_TYPE (SENSOR_TYPE_ID, SENSOR_TYPE_NAME) VALUES (3, 'Analog Input');
GO

-- Sensor locations named in Chamber.SetChamberSensors and the ReportGenerator pivot.
-- TC1..TC6 take ids 1..6, the same numbers as the DUT locations stored in DUT_ID.
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (1, 'TC1');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (2, 'TC2');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (3, 'TC3');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (4, 'TC4');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (5, 'TC5');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (6, 'TC6');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (7, 'TC_EXHAUST');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (8, 'TC_INTAKE');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (9, 'TC_ELECTRICAL_CABINET');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (10, 'IS1');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (11, 'IS2');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (12, 'ANALOG_INPUT_1');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (13, 'ANALOG_INPUT_2');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (14, 'ANALOG_INPUT_3');
INSERT INTO CHAMBER_LOCATION (CHAMBER_LOCATION_ID, CHAMBER_LOCATION_NAME) VALUES (15, 'ANALOG_INPUT_4');
GO

-- Profile types compared in Task.cs, VirtualPlc.LoadIvProfiles and RecipeDownloadForm.
INSERT INTO SETUP_PROFILE_TYPE (PROFILE_TYPE_ID, PROFILE_TYPE_NAME) VALUES (1, 'Lighting Profile');
INSERT INTO SETUP_PROFILE_TYPE (PROFILE_TYPE_ID, PROFILE_TYPE_NAME) VALUES (2, 'Temperature Profile');
INSERT INTO SETUP_PROFILE_TYPE (PROFILE_TYPE_ID, PROFILE_TYPE_NAME) VALUES (3, 'IV Profile');
-- The task editor offers the lighting profile names found in PROFILE; 'Lights Off' is the one
-- every PLC knows (RecipeDownloadForm sends it as code 200).
INSERT INTO PROFILE (PROFILE_NAME, PROFILE_TYPE_ID) VALUES ('Lights Off', 1);
GO

-- Configuration types and comparison used by Task.Save.
INSERT INTO SETUP_TASK_CONFIGURATION_TYPE (TASK_CONFIGURATION_TYPE_ID, TASK_CONFIGURATION_TYPE_NAME) VALUES (1, 'START');
INSERT INTO SETUP_TASK_CONFIGURATION_TYPE (TASK_CONFIGURATION_TYPE_ID, TASK_CONFIGURATION_TYPE_NAME) VALUES (2, 'END');
INSERT INTO SETUP_TASK_CONFIGURATION_TYPE (TASK_CONFIGURATION_TYPE_ID, TASK_CONFIGURATION_TYPE_NAME) VALUES (3, 'RUN');
INSERT INTO SETUP_COMPARISON_TYPE (COMPARISON_TYPE_ID, COMPARISON_TYPE_NAME) VALUES (1, '=');
GO

-- Parameters named by Task.cs (task configuration), SolrizoIv (TEST_MODE) and
-- MainForm.updateDatabase (COOL_DOWN). Analysis parameters are added by DataAnalyzer at run time.
INSERT INTO SETUP_PARAMETER (PARAMETER_NAME, PARAMETER_UNITS, PARAMETER_TIMESTAMP) VALUES ('START_MODE', NULL, GETDATE());
INSERT INTO SETUP_PARAMETER (PARAMETER_NAME, PARAMETER_UNITS, PARAMETER_TIMESTAMP) VALUES ('START_DELAY', NULL, GETDATE());
INSERT INTO SETUP_PARAMETER (PARAMETER_NAME, PARAMETER_UNITS, PARAMETER_TIMESTAMP) VALUES ('TEMPERATURE', NULL, GETDATE());
INSERT INTO SETUP_PARAMETER (PARAMETER_NAME, PARAMETER_UNITS, PARAMETER_TIMESTAMP) VALUES ('TOLERANCE', NULL, GETDATE());
INSERT INTO SETUP_PARAMETER (PARAMETER_NAME, PARAMETER_UNITS, PARAMETER_TIMESTAMP) VALUES ('RUN_TIME', NULL, GETDATE());
INSERT INTO SETUP_PARAMETER (PARAMETER_NAME, PARAMETER_UNITS, PARAMETER_TIMESTAMP) VALUES ('UV_ACCUMULATION', NULL, GETDATE());
INSERT INTO SETUP_PARAMETER (PARAMETER_NAME, PARAMETER_UNITS, PARAMETER_TIMESTAMP) VALUES ('ARE_LAMPS_ON', NULL, GETDATE());
INSERT INTO SETUP_PARAMETER (PARAMETER_NAME, PARAMETER_UNITS, PARAMETER_TIMESTAMP) VALUES ('COOL_DOWN', NULL, GETDATE());
INSERT INTO SETUP_PARAMETER (PARAMETER_NAME, PARAMETER_UNITS, PARAMETER_TIMESTAMP) VALUES ('TEST_MODE', NULL, GETDATE());
GO

-- The idle recipe and its task: RecipeStateMachine.IdleRecipeId = 1 and DbIdleTaskId = 1, and
-- RecipeExplorer / ReloadLastDutIds skip RECIPE_ID 1 and TASK_ID 1. These must be the first rows
-- (ids 1). Archived, so the recipe lists do not offer it.
INSERT INTO RECIPE (RECIPE_NAME, RECIPE_VERSION, RECIPE_ARCHIVED, RECIPE_TIMESTAMP) VALUES ('IDLE', 1, 1, GETDATE());
INSERT INTO TASK (RECIPE_ID, ORDER_ID, TASK_DESCRIPTION, TASK_TIMESTAMP) VALUES (1, 0, 'IDLE', GETDATE());
GO

-- Security levels, the first login and the actions checked by MainForm.LoadActions.
-- Default login: LOGIN_ID 'admin', empty password. PASSWORD_HASH is "".GetHashCode():
-- -1235634588 under Mono 6.8 (64-bit), the runtime used here. Under .NET Framework 4.8 the
-- value differs (reportedly 757602046 on x64, 371857150 on x86); change it when running there.
INSERT INTO SECURITY_LEVEL_ID (SECURITY_LEVEL_ID, SECURITY_LEVEL_DESCRIPTION) VALUES (1, 'Operator');
INSERT INTO SECURITY_LEVEL_ID (SECURITY_LEVEL_ID, SECURITY_LEVEL_DESCRIPTION) VALUES (2, 'Engineer');
INSERT INTO SECURITY_LEVEL_ID (SECURITY_LEVEL_ID, SECURITY_LEVEL_DESCRIPTION) VALUES (3, 'Administrator');
INSERT INTO LOGIN_ID (LOGIN_ID, PASSWORD_HASH, SECURITY_LEVEL_ID, IS_DEFAULT_LOGIN) VALUES ('admin', -1235634588, 3, 1);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('MANAGE_RECIPES', 'Recipes: archive recipes', 2);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('CREATE_EDIT_RECIPES', 'Recipes: create and edit recipes', 2);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('BALLAST_ADDRESSES', 'Chamber settings: ballast addresses', 3);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('PID_SETTINGS', 'Chamber settings: PID settings', 3);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('LIGHT_PROFILES', 'Chamber settings: light profiles', 2);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('RECIPE_NAMES', 'Chamber settings: recipe names on chamber', 2);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('DOWNLOAD_RECIPE', 'Recipes: download recipe to chamber', 1);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('IV_SYSTEM_IP_ADDRESS', 'Chamber settings: IV system IP address', 3);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('IV_ENGINEERING_MODE', 'Settings: IV engineering', 3);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('MANAGE_LOGINS', 'Settings: manage logins', 3);
INSERT INTO SETUP_ACTION_ID (ACTION_ID, ACTION_DESCRIPTION, SECURITY_LEVEL_ID) VALUES ('PLC_THERMOCOUPLE_CALIBRATIONS', 'Chamber settings: thermocouple calibration', 3);
GO

-- Washer sensors and events (SMS): keys compared in SoilingMonitoringStation and SmsTabPage.
-- Each sensor has exactly two event types, so the inverted_value subquery returns one row.
INSERT INTO wash_station_sensor (wash_station_sensor_id, wash_station_sensor_name, wash_station_sensor_software_key, order_id) VALUES (1, 'Water Flow', 'WATER_FLOW', 1);
INSERT INTO wash_station_sensor (wash_station_sensor_id, wash_station_sensor_name, wash_station_sensor_software_key, order_id) VALUES (2, 'Water Level', 'WATER_LEVEL', 2);
INSERT INTO wash_station_sensor (wash_station_sensor_id, wash_station_sensor_name, wash_station_sensor_software_key, order_id) VALUES (3, 'Soap Level', 'SOAP_LEVEL', 3);
INSERT INTO wash_station_sensor (wash_station_sensor_id, wash_station_sensor_name, wash_station_sensor_software_key, order_id) VALUES (4, 'Soap Flow', 'SOAP_FLOW', 4);
INSERT INTO wash_station_event_type (wash_station_event_type_id, wash_station_event_type_software_key, wash_station_event_type_description, wash_station_sensor_id, graph_value) VALUES (1, 'WATER_FLOW_0', 'Water flow input open', 1, 0);
INSERT INTO wash_station_event_type (wash_station_event_type_id, wash_station_event_type_software_key, wash_station_event_type_description, wash_station_sensor_id, graph_value) VALUES (2, 'WATER_FLOW_1', 'Water flow input closed', 1, 1);
INSERT INTO wash_station_event_type (wash_station_event_type_id, wash_station_event_type_software_key, wash_station_event_type_description, wash_station_sensor_id, graph_value) VALUES (3, 'WATER_LEVEL_0', 'Water level input open', 2, 0);
INSERT INTO wash_station_event_type (wash_station_event_type_id, wash_station_event_type_software_key, wash_station_event_type_description, wash_station_sensor_id, graph_value) VALUES (4, 'WATER_LEVEL_1', 'Water level input closed', 2, 1);
INSERT INTO wash_station_event_type (wash_station_event_type_id, wash_station_event_type_software_key, wash_station_event_type_description, wash_station_sensor_id, graph_value) VALUES (5, 'SOAP_LEVEL_0', 'Soap level input open', 3, 0);
INSERT INTO wash_station_event_type (wash_station_event_type_id, wash_station_event_type_software_key, wash_station_event_type_description, wash_station_sensor_id, graph_value) VALUES (6, 'SOAP_LEVEL_1', 'Soap level input closed', 3, 1);
INSERT INTO wash_station_event_type (wash_station_event_type_id, wash_station_event_type_software_key, wash_station_event_type_description, wash_station_sensor_id, graph_value) VALUES (7, 'SOAP_FLOW_0', 'Soap flow input open', 4, 0);
INSERT INTO wash_station_event_type (wash_station_event_type_id, wash_station_event_type_software_key, wash_station_event_type_description, wash_station_sensor_id, graph_value) VALUES (8, 'SOAP_FLOW_1', 'Soap flow input closed', 4, 1);
GO

-- Stored procedures

-- PreTestConditioning (settings DUT_ID_POPULATION_CONNECTION_STRING / DUT_ID_POPULATION_SP_NAME):
-- the sub ids of the modules scanned in at the scan station for this equipment id
-- (SCAN_STATION_SUB_ID, below), in the order they were scanned; the caller reads column 0 as a
-- string and column 1 as a datetime.
CREATE PROCEDURE GetMultiModuleIVSystemData @pEquipmentID int
AS
SELECT s.SUB_ID,
       s.SCANNED_TIME
  FROM SCAN_STATION_SUB_ID s
 WHERE s.EQUIPMENT_ID = @pEquipmentID
 ORDER BY s.SCANNED_TIME, s.SUB_ID;
GO

-- SolreNix/DOTNETAnalysis.cs and RalmeRelDarkIVDataAnalyzer.cs (default name; custom parameter
-- serverCommand may rename it). DOTNETAnalysis reads columns 0..2 of the last row as
-- workflow id, module temperature (degrees C) and series; RalmeRel passes @WorkFlowID as an int
-- OUTPUT parameter and reads it after ExecuteNonQuery. The workflow id is the newest IV curve
-- result (IV_RESULT_ID) of the DUT; SERIES is NULL (unknown), so the analyzer keeps scale 1.
CREATE PROCEDURE GetWorkFlowID @SubID nvarchar(15), @WorkFlowID int = NULL OUTPUT
AS
SELECT r.IV_RESULT_ID AS WorkFlowID,
       r.MODULE_TEMPERATURE AS TEMPERATURE,
       NULL AS SERIES
  FROM IV_RESULT r
 WHERE r.IV_RESULT_ID = (SELECT MAX(r2.IV_RESULT_ID)
                           FROM IV_RESULT r2, IV_TEST_EXECUTION e, IV_TEST_PARAMETER p
                          WHERE r2.IV_TEST_EXECUTION_ID = e.IV_TEST_EXECUTION_ID
                            AND p.IV_TEST_EXECUTION_ID = e.IV_TEST_EXECUTION_ID
                            AND p.IV_TEST_PARAMETER_VALUE = 'IV CURVE'
                            AND e.DUT_ID = @SubID
                            AND EXISTS (SELECT 1 FROM IV_DATA d WHERE d.IV_RESULT_ID = r2.IV_RESULT_ID));
GO

-- SolreNix/DOTNETAnalysis.cs (default name; custom parameter lightIVStoredProcedure may rename it):
-- the IV curve of a workflow id from GetWorkFlowID. The caller reads column 1 as current and
-- column 2 as voltage.
CREATE PROCEDURE DarkIVGetIVData @WorkFlowID nvarchar(15)
AS
SELECT d.IV_DATA_ID,
       d.I,
       d.V
  FROM IV_DATA d
 WHERE d.IV_RESULT_ID = @WorkFlowID
 ORDER BY d.IV_DATA_ID;
GO

-- ReportingServer/SyncDatabase.cs copies the rows of a recipe run whose sync_timestamp is null to
-- the reporting database (ReportingServer/FenmelinReporting.sql lists the tables), then stamps them.
ALTER TABLE RECIPE_EXECUTION ADD sync_timestamp datetime NULL;
ALTER TABLE TASK_EXECUTION ADD sync_timestamp datetime NULL;
ALTER TABLE DUT_ID ADD sync_timestamp datetime NULL;
ALTER TABLE IV_TEST_EXECUTION ADD sync_timestamp datetime NULL;
ALTER TABLE IV_RESULT ADD sync_timestamp datetime NULL;
ALTER TABLE IV_DATA ADD sync_timestamp datetime NULL;
ALTER TABLE IV_ANALYSIS ADD sync_timestamp datetime NULL;
GO

-- The scan station's side of Populate SubIDs (PreTestConditioning.cs): each module scanned in for
-- a piece of equipment, read by GetMultiModuleIVSystemData. A chamber's equipment id is
-- CHAMBER.CHAMBER_EQUIPMENT_ID of its row (found by CHAMBER_CUSTOMER_NAME); the shipped chamber
-- LS1 (Fenmelin/systems.xml) and the chamber of PreTestConditioning.Main are equipment 1, the
-- standalone IV tester IV1 is equipment 2.
-- Another chamber gets one with: update CHAMBER set CHAMBER_EQUIPMENT_ID = n where
-- CHAMBER_CUSTOMER_NAME = 'its name'.
CREATE TABLE SCAN_STATION_SUB_ID (
    EQUIPMENT_ID int NOT NULL,
    SUB_ID nvarchar(15) NOT NULL,
    SCANNED_TIME datetime NOT NULL,
    PRIMARY KEY (EQUIPMENT_ID, SUB_ID)
)
GO

INSERT INTO CHAMBER (CHAMBER_CUSTOMER_NAME, CHAMBER_EQUIPMENT_ID, CHAMBER_TIMESTAMP) VALUES ('LS1', 1, GETDATE());
INSERT INTO CHAMBER (CHAMBER_CUSTOMER_NAME, CHAMBER_EQUIPMENT_ID, CHAMBER_TIMESTAMP) VALUES ('Fenmelin LS1', 1, GETDATE());
INSERT INTO CHAMBER (CHAMBER_CUSTOMER_NAME, CHAMBER_EQUIPMENT_ID, CHAMBER_TIMESTAMP) VALUES ('IV1', 2, GETDATE());
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (1, 'SN240117-01', '2026-01-17 08:01:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (1, 'SN240117-02', '2026-01-17 08:02:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (1, 'SN240117-03', '2026-01-17 08:03:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (1, 'SN240117-04', '2026-01-17 08:04:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (1, 'SN240117-05', '2026-01-17 08:05:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (1, 'SN240117-06', '2026-01-17 08:06:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (2, 'SN240118-01', '2026-01-18 09:01:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (2, 'SN240118-02', '2026-01-18 09:02:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (2, 'SN240118-03', '2026-01-18 09:03:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (2, 'SN240118-04', '2026-01-18 09:04:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (2, 'SN240118-05', '2026-01-18 09:05:00');
INSERT INTO SCAN_STATION_SUB_ID (EQUIPMENT_ID, SUB_ID, SCANNED_TIME) VALUES (2, 'SN240118-06', '2026-01-18 09:06:00');
GO
