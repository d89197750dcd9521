-- XX Configuration Software sensor catalogue: the readable source of XX_Database.
-- Build the file beside it (it is shipped and copied to <output>/Database/XX_Database):
--   rm -f XX_Database && sqlite3 XX_Database < XX_Database.sql
-- Schema = what EF6 derives from the 009 entities and the 010 mappings (SQLiteContext):
-- convention table/column names, the sensor's MapKey foreign keys, the OutputSignalTypes
-- hierarchy in one table with a Discriminator (class name), and the two many-to-many join tables.
-- Column types are the EF store types (int, bit, float, nvarchar), which System.Data.SQLite
-- reads back as the CLR types of the entities.

PRAGMA foreign_keys = ON;
BEGIN TRANSACTION;

CREATE TABLE Designs (
    Id integer NOT NULL PRIMARY KEY,
    Value nvarchar NULL,
    Name nvarchar NULL, NameDe nvarchar NULL, NameEs nvarchar NULL, NameFr nvarchar NULL, NameIt nvarchar NULL, NameZh nvarchar NULL
);

CREATE TABLE Diameters (
    Id integer NOT NULL PRIMARY KEY,
    Size int NOT NULL,
    Name nvarchar NULL, NameDe nvarchar NULL, NameEs nvarchar NULL, NameFr nvarchar NULL, NameIt nvarchar NULL, NameZh nvarchar NULL
);

CREATE TABLE Materials (
    Id integer NOT NULL PRIMARY KEY,
    Name nvarchar NULL, NameDe nvarchar NULL, NameEs nvarchar NULL, NameFr nvarchar NULL, NameIt nvarchar NULL, NameZh nvarchar NULL
);

CREATE TABLE SensingDistances (
    Id integer NOT NULL PRIMARY KEY,
    Value int NOT NULL,
    Name nvarchar NULL, NameDe nvarchar NULL, NameEs nvarchar NULL, NameFr nvarchar NULL, NameIt nvarchar NULL, NameZh nvarchar NULL
);

-- Discriminator: CurrentOutput, VoltageOutput, PnpOutput, NpnOutput, CAN_J1939_Output, CanJ1939Output.
CREATE TABLE OutputSignalTypes (
    Id integer NOT NULL PRIMARY KEY,
    OutputFunction nvarchar NULL,
    "Index" int NOT NULL,
    MinValue float NOT NULL,
    MaxValue float NOT NULL,
    MinGauge int NOT NULL,
    MaxGauge int NOT NULL,
    DivGauge int NOT NULL,
    Description nvarchar NULL,
    Name nvarchar NULL, NameDe nvarchar NULL, NameEs nvarchar NULL, NameFr nvarchar NULL, NameIt nvarchar NULL, NameZh nvarchar NULL,
    Discriminator nvarchar(128) NOT NULL
);

-- Unit: ParameterUnit value; Scope: ParameterScope value (0 common, 1 output 1, 2 output 2);
-- DbValueList and DbHardwareAddress are '|'-separated.
CREATE TABLE Parameters (
    Id integer NOT NULL PRIMARY KEY,
    Name nvarchar NULL,
    Address int NOT NULL,
    Size int NOT NULL,
    Unit int NOT NULL,
    DefaultValue int NULL,
    MinValue int NULL,
    MaxValue int NULL,
    DbValueList nvarchar NULL,
    Value nvarchar NULL,
    DbHardwareAddress nvarchar NULL,
    LabelEn nvarchar NULL, LabelFr nvarchar NULL, LabelIt nvarchar NULL, LabelDe nvarchar NULL, LabelEs nvarchar NULL, LabelZh nvarchar NULL,
    InMemory bit NOT NULL,
    ReadOnly bit NOT NULL,
    Scope int NOT NULL,
    IsPrintable bit NOT NULL,
    PrintPriority int NOT NULL
);

CREATE TABLE Sensors (
    Reference nvarchar(128) NOT NULL PRIMARY KEY,
    Description nvarchar NULL,
    ElectricalConnection nvarchar NULL,
    ImagePath nvarchar NULL,
    NbEcho int NOT NULL,
    AverageHelpCase int NOT NULL,
    IsEchoLevel bit NOT NULL,
    IsVisible bit NOT NULL,
    IsActive bit NOT NULL,
    Design_Id int NOT NULL REFERENCES Designs (Id),
    Diameter_Id int NOT NULL REFERENCES Diameters (Id),
    Material_Id int NOT NULL REFERENCES Materials (Id),
    SensingDistance_Id int NOT NULL REFERENCES SensingDistances (Id)
);

CREATE TABLE SensorOutputSignalTypes (
    Sensor_Reference nvarchar(128) NOT NULL REFERENCES Sensors (Reference),
    OutputSignalType_Id int NOT NULL REFERENCES OutputSignalTypes (Id),
    PRIMARY KEY (Sensor_Reference, OutputSignalType_Id)
);

CREATE TABLE SensorParameters (
    Sensor_Reference nvarchar(128) NOT NULL REFERENCES Sensors (Reference),
    Parameter_Id int NOT NULL REFERENCES Parameters (Id),
    PRIMARY KEY (Sensor_Reference, Parameter_Id)
);

INSERT INTO Designs (Id, Value, Name, NameFr, NameDe, NameEs, NameIt, NameZh) VALUES
(1, 'L', 'Long body', 'Corps long', 'Langer Körper', 'Cuerpo largo', 'Corpo lungo', '长壳体'),
(2, 'S', 'Short body', 'Corps court', 'Kurzer Körper', 'Cuerpo corto', 'Corpo corto', '短壳体');

INSERT INTO Diameters (Id, Size, Name) VALUES
(1, 18, 'M18'),
(2, 30, 'M30');

INSERT INTO Materials (Id, Name, NameFr, NameDe, NameEs, NameIt, NameZh) VALUES
(1, 'Nickel-plated brass', 'Laiton nickelé', 'Messing vernickelt', 'Latón niquelado', 'Ottone nichelato', '镀镍黄铜'),
(2, 'Plastic', 'Plastique', 'Kunststoff', 'Plástico', 'Plastica', '塑料');

INSERT INTO SensingDistances (Id, Value, Name) VALUES
(1, 1000, '1 m'),
(2, 2000, '2 m');

-- Index = the output's position on the sensor (1 or 2); Name is what the output-type criteria show,
-- OutputFunction what the output-function criteria show and what the LEDs and the wiring picture
-- compare against ('NO/NC', '4 ... 20 mA', '0 ... 10 V', '0.5 ... 4.5 V').
INSERT INTO OutputSignalTypes (Id, Discriminator, Name, OutputFunction, "Index", MinValue, MaxValue, MinGauge, MaxGauge, DivGauge, Description) VALUES
(1, 'PnpOutput', 'PNP', 'NO/NC', 1, 0, 1, 0, 1, 1, 'PNP switching output'),
(2, 'PnpOutput', 'PNP', 'NO/NC', 2, 0, 1, 0, 1, 1, 'PNP switching output'),
(3, 'NpnOutput', 'NPN', 'NO/NC', 1, 0, 1, 0, 1, 1, 'NPN switching output'),
(4, 'CurrentOutput', '4-20 mA', '4 ... 20 mA', 1, 4, 20, 4, 20, 2, 'Analog current output'),
(5, 'CAN_J1939_Output', 'CAN J1939', 'CAN bus', 1, 0, 0, 0, 0, 0, 'CAN bus output, SAE J1939 protocol');

-- One kind each: a single discrete output, an analog + discrete pair, two discrete outputs, a CAN J1939
-- output; then a sensor that is not shown (IsVisible 0) and an entry not yet released (IsActive 0,
-- no outputs yet). ImagePath: the picture of the body, '../../Picture/sensor.PNG' for the long body,
-- '../../Picture/Sensor_XXS.PNG' for the short one.
INSERT INTO Sensors (Reference, Description, ElectricalConnection, ImagePath, NbEcho, AverageHelpCase, IsEchoLevel, IsVisible, IsActive, Design_Id, Diameter_Id, Material_Id, SensingDistance_Id) VALUES
('XX18-1M-P', 'Ultrasonic sensor M18, 1 m, PNP output', 'M12 connector, 4 pins', '../../Picture/sensor.PNG', 1, 1, 0, 1, 1, 1, 1, 1, 1),
('XX18-2M-IP', 'Ultrasonic sensor M18, 2 m, 4-20 mA and PNP outputs', 'M12 connector, 5 pins', '../../Picture/sensor.PNG', 1, 1, 1, 1, 1, 1, 1, 1, 2),
('XX30-2M-PP', 'Ultrasonic sensor M30, 2 m, two PNP outputs', 'M12 connector, 5 pins', '../../Picture/sensor.PNG', 5, 2, 1, 1, 1, 1, 2, 2, 2),
('XX30-2M-CAN', 'Ultrasonic sensor M30, 2 m, CAN J1939 output', 'M12 connector, 5 pins', '../../Picture/Sensor_XXS.PNG', 1, 1, 0, 1, 1, 2, 2, 2, 2),
('XX18-1M-N', 'Ultrasonic sensor M18, 1 m, NPN output', 'M12 connector, 4 pins', '../../Picture/sensor.PNG', 1, 1, 0, 0, 1, 1, 1, 1, 1),
('XX30-2M-X', 'Ultrasonic sensor M30, 2 m (not released)', NULL, '../../Picture/Sensor_XXS.PNG', 1, 1, 0, 0, 0, 2, 2, 2, 2);

INSERT INTO SensorOutputSignalTypes (Sensor_Reference, OutputSignalType_Id) VALUES
('XX18-1M-P', 1),
('XX18-2M-IP', 4), ('XX18-2M-IP', 2),
('XX30-2M-PP', 1), ('XX30-2M-PP', 2),
('XX30-2M-CAN', 5),
('XX18-1M-N', 3);

-- Parameters by the address the program reads and writes (009 ParameterId). Values of Near/Far/window
-- parameters are times of flight (about 5830 per metre, parameter 999). InMemory = exchanged with the
-- sensor (126 = the sensor's reply code); 9999 and 999 live in the program only.
INSERT INTO Parameters (Id, Name, Address, Size, Unit, DefaultValue, MinValue, MaxValue, DbValueList, Value, DbHardwareAddress, LabelEn, LabelFr, LabelDe, LabelEs, LabelIt, LabelZh, InMemory, ReadOnly, Scope, IsPrintable, PrintPriority) VALUES
-- 1-25: every sensor
(1, 'SensorReference', 0, 24, 0, NULL, NULL, NULL, NULL, NULL, '0', 'Sensor reference', 'Référence capteur', 'Sensorreferenz', 'Referencia del sensor', 'Riferimento sensore', '传感器型号', 0, 1, 0, 0, 0),
(2, 'ClientId', 24, 2, 6, 0, 0, 65535, NULL, NULL, '24', 'Customer ID', 'Identifiant client', 'Kundenkennung', 'ID de cliente', 'ID cliente', '客户编号', 1, 0, 0, 0, 0),
(3, 'SensorMode', 67, 1, 14, 0, 0, 3, '0|1|2|3', NULL, '67', 'Detection mode', 'Mode de détection', 'Erfassungsmodus', 'Modo de detección', 'Modalità di rilevamento', '检测模式', 1, 0, 0, 1, 0),
(4, 'CycleDetectionTime', 68, 2, 2, 10, 5, 1000, NULL, NULL, '68', 'Cycle time', 'Temps de cycle', 'Zykluszeit', 'Tiempo de ciclo', 'Tempo di ciclo', '周期时间', 1, 0, 0, 1, 0),
(5, 'BurstFrequency', 70, 2, 18, 200, 150, 300, NULL, NULL, '70', 'Burst frequency', 'Fréquence d''émission', 'Sendefrequenz', 'Frecuencia de emisión', 'Frequenza di emissione', '发射频率', 1, 1, 0, 0, 0),
(6, 'BurstPeriodNumber', 72, 2, 10, 8, 1, 32, NULL, NULL, '72', 'Burst pulse count', 'Nombre d''impulsions', 'Anzahl Sendeimpulse', 'Número de impulsos', 'Numero di impulsi', '脉冲数', 1, 0, 0, 0, 0),
(7, 'EchoFilter', 74, 1, 6, 1, 0, 3, '0|1|2|3', NULL, '74', 'Echo filter', 'Filtre d''écho', 'Echofilter', 'Filtro de eco', 'Filtro eco', '回波滤波', 1, 0, 0, 0, 0),
(8, 'StartOftheRamp', 75, 2, 3, 50, 0, 100, NULL, NULL, '75', 'Start of the ramp', 'Début de rampe', 'Rampenbeginn', 'Inicio de rampa', 'Inizio rampa', '斜坡起点', 1, 0, 0, 0, 0),
(9, 'MinimumWindow', 93, 2, 1, 35, 10, 1000, NULL, NULL, '93', 'Minimum window', 'Fenêtre minimale', 'Minimales Fenster', 'Ventana mínima', 'Finestra minima', '最小窗口', 1, 0, 0, 0, 0),
(10, 'NearLimitOffset', 89, 2, 1, 0, 0, 1000, NULL, NULL, '89', 'Near limit offset', 'Décalage limite proche', 'Versatz Nahgrenze', 'Desplazamiento límite cercano', 'Offset limite vicino', '近限偏移', 1, 0, 0, 0, 0),
(11, 'FarLimitOffset', 91, 2, 1, 0, 0, 1000, NULL, NULL, '91', 'Far limit offset', 'Décalage limite éloignée', 'Versatz Ferngrenze', 'Desplazamiento límite lejano', 'Offset limite lontano', '远限偏移', 1, 0, 0, 0, 0),
(12, 'NearReflectorWindow', 95, 2, 1, 60, 10, 1000, NULL, NULL, '95', 'Near reflector window', 'Fenêtre réflecteur proche', 'Reflektorfenster nah', 'Ventana reflector cercana', 'Finestra riflettore vicina', '反射板近窗口', 1, 0, 0, 0, 0),
(13, 'FarReflectorWindow', 97, 2, 1, 60, 10, 1000, NULL, NULL, '97', 'Far reflector window', 'Fenêtre réflecteur éloignée', 'Reflektorfenster fern', 'Ventana reflector lejana', 'Finestra riflettore lontana', '反射板远窗口', 1, 0, 0, 0, 0),
(14, 'MultiplexerSensorAddress', 112, 1, 6, 0, 0, 15, NULL, NULL, '112', 'Multiplex address', 'Adresse multiplexage', 'Multiplexadresse', 'Dirección de multiplexado', 'Indirizzo multiplex', '多路复用地址', 1, 0, 0, 1, 0),
(15, 'MultiplexerInterconnectedSensor', 113, 1, 6, 0, 0, 15, NULL, NULL, '113', 'Interconnected sensors', 'Capteurs interconnectés', 'Verbundene Sensoren', 'Sensores interconectados', 'Sensori interconnessi', '互连传感器数', 1, 0, 0, 1, 0),
(16, 'TeachDisabled', 114, 1, 17, 0, 0, 1, '0|1', NULL, '114', 'Teach button', 'Bouton d''apprentissage', 'Teach-Taste', 'Botón de aprendizaje', 'Pulsante di apprendimento', '示教按钮', 1, 0, 0, 1, 0),
(17, 'TeachTimeOut', 115, 1, 5, 50, 10, 250, NULL, NULL, '115', 'Teach time-out', 'Délai d''apprentissage', 'Teach-Zeitlimit', 'Tiempo límite de aprendizaje', 'Timeout apprendimento', '示教超时', 1, 0, 0, 0, 0),
(18, 'PresentationData', 120, 1, 6, 0, 0, 255, NULL, NULL, '120', 'Presentation data', 'Données de présentation', 'Darstellungsdaten', 'Datos de presentación', 'Dati di presentazione', '显示数据', 1, 0, 0, 0, 0),
(19, 'DetectionGain', 121, 1, 9, 128, 0, 255, NULL, NULL, '121', 'Detection gain', 'Gain de détection', 'Erfassungsverstärkung', 'Ganancia de detección', 'Guadagno di rilevamento', '检测增益', 1, 0, 0, 1, 0),
(20, 'UseFartherEchoes', 125, 1, 16, 0, 0, 1, '0|1', NULL, '125', 'Use farther echoes', 'Échos plus lointains', 'Entferntere Echos', 'Ecos más lejanos', 'Echi più lontani', '使用远处回波', 1, 0, 0, 1, 0),
(21, 'UploadOnGoing', 126, 1, 6, 0, 0, 255, NULL, NULL, '126', 'Sensor reply', 'Réponse capteur', 'Sensorantwort', 'Respuesta del sensor', 'Risposta sensore', '传感器应答', 1, 1, 0, 0, 0),
(22, 'FirmwareVersion', 131, 4, 0, NULL, NULL, NULL, NULL, NULL, '131', 'Firmware version', 'Version du micrologiciel', 'Firmwareversion', 'Versión de firmware', 'Versione firmware', '固件版本', 0, 1, 0, 0, 0),
(23, 'SerialNumber', 240, 10, 0, NULL, NULL, NULL, NULL, NULL, '240', 'Serial number', 'Numéro de série', 'Seriennummer', 'Número de serie', 'Numero di serie', '序列号', 0, 1, 0, 0, 0),
(24, 'TimeOfFlightCoefficient', 999, 2, 6, 5831, NULL, NULL, NULL, NULL, '999', 'Time of flight per metre', 'Temps de vol par mètre', 'Laufzeit pro Meter', 'Tiempo de vuelo por metro', 'Tempo di volo per metro', '每米飞行时间', 0, 1, 0, 0, 0),
(25, 'Reflector', 9999, 10, 0, NULL, NULL, NULL, NULL, NULL, '9999', 'Reflector position', 'Position du réflecteur', 'Reflektorposition', 'Posición del reflector', 'Posizione riflettore', '反射板位置', 0, 0, 0, 0, 0),
-- 26-33: output 1 detection
(26, 'ForegroundLimit', 81, 2, 1, 0, 0, 11660, NULL, NULL, '81', 'Foreground limit', 'Limite d''avant-plan', 'Vordergrundgrenze', 'Límite de primer plano', 'Limite primo piano', '前景限', 1, 0, 1, 0, 0),
(27, 'BackgroundLimit', 83, 2, 1, 11660, 0, 11660, NULL, NULL, '83', 'Background limit', 'Limite d''arrière-plan', 'Hintergrundgrenze', 'Límite de fondo', 'Limite sfondo', '背景限', 1, 0, 1, 0, 0),
(28, 'HysteresisNear', 85, 2, 1, 58, 6, 583, NULL, NULL, '85', 'Near hysteresis', 'Hystérésis proche', 'Hysterese nah', 'Histéresis cercana', 'Isteresi vicina', '近端迟滞', 1, 0, 1, 1, 0),
(29, 'HysteresisFar', 87, 2, 1, 58, 6, 583, NULL, NULL, '87', 'Far hysteresis', 'Hystérésis éloignée', 'Hysterese fern', 'Histéresis lejana', 'Isteresi lontana', '远端迟滞', 1, 0, 1, 1, 0),
(30, 'ChangeOn', 99, 2, 4, 1, 1, 255, NULL, NULL, '99', 'Cycles to switch on', 'Cycles d''activation', 'Zyklen zum Einschalten', 'Ciclos de activación', 'Cicli di attivazione', '接通周期数', 1, 0, 1, 1, 0),
(31, 'ChangeOff', 101, 2, 4, 1, 1, 255, NULL, NULL, '101', 'Cycles to switch off', 'Cycles de désactivation', 'Zyklen zum Ausschalten', 'Ciclos de desactivación', 'Cicli di disattivazione', '断开周期数', 1, 0, 1, 1, 0),
(32, 'EcholossLimit', 103, 2, 4, 10, 1, 255, NULL, NULL, '103', 'Loss of echo cycles', 'Cycles de perte d''écho', 'Zyklen Echoverlust', 'Ciclos de pérdida de eco', 'Cicli perdita eco', '回波丢失周期数', 1, 0, 1, 1, 0),
(33, 'EcholossState', 105, 1, 15, 0, 0, 2, '0|1|2', NULL, '105', 'Output on loss of echo', 'Sortie sur perte d''écho', 'Ausgang bei Echoverlust', 'Salida en pérdida de eco', 'Uscita su perdita eco', '回波丢失时输出', 1, 0, 1, 1, 0),
-- 34-37: output 1 switching (discrete); the output panels read them for the CAN output too
(34, 'TypeOfOutput1', 66, 1, 12, 0, 0, 1, '0|1', NULL, '66', 'Output 1 function', 'Fonction sortie 1', 'Funktion Ausgang 1', 'Función salida 1', 'Funzione uscita 1', '输出1功能', 1, 0, 1, 1, 0),
(35, 'PulseLength', 106, 2, 2, 0, 0, 60000, NULL, NULL, '106', 'Pulse length', 'Durée d''impulsion', 'Impulsdauer', 'Duración de impulso', 'Durata impulso', '脉冲长度', 1, 0, 1, 1, 0),
(36, 'DelaysOn', 108, 2, 2, 0, 0, 60000, NULL, NULL, '108', 'Switch-on delay', 'Retard à l''activation', 'Einschaltverzögerung', 'Retardo de activación', 'Ritardo di attivazione', '接通延时', 1, 0, 1, 1, 0),
(37, 'DelaysOff', 110, 2, 2, 0, 0, 60000, NULL, NULL, '110', 'Switch-off delay', 'Retard à la désactivation', 'Ausschaltverzögerung', 'Retardo de desactivación', 'Ritardo di disattivazione', '断开延时', 1, 0, 1, 1, 0),
-- 38: output 1 analog
(38, 'TypeOfOutput1', 66, 1, 13, 0, 0, 1, '0|1', NULL, '66', 'Output 1 slope', 'Pente sortie 1', 'Steigung Ausgang 1', 'Pendiente salida 1', 'Pendenza uscita 1', '输出1斜率', 1, 0, 1, 1, 0),
-- 39-52: output 2
(39, 'Near2', 136, 2, 1, 350, 350, 11660, NULL, NULL, '136', 'Near limit 2', 'Limite proche 2', 'Nahgrenze 2', 'Límite cercano 2', 'Limite vicino 2', '近限2', 1, 0, 2, 1, 0),
(40, 'Far2', 138, 2, 1, 11660, 350, 11660, NULL, NULL, '138', 'Far limit 2', 'Limite éloignée 2', 'Ferngrenze 2', 'Límite lejano 2', 'Limite lontano 2', '远限2', 1, 0, 2, 1, 0),
(41, 'TypeOfOutput2', 140, 1, 12, 0, 0, 1, '0|1', NULL, '140', 'Output 2 function', 'Fonction sortie 2', 'Funktion Ausgang 2', 'Función salida 2', 'Funzione uscita 2', '输出2功能', 1, 0, 2, 1, 0),
(42, 'SensorMode2', 141, 1, 14, 0, 0, 4, '0|1|3|4', NULL, '141', 'Detection mode 2', 'Mode de détection 2', 'Erfassungsmodus 2', 'Modo de detección 2', 'Modalità di rilevamento 2', '检测模式2', 1, 0, 2, 1, 0),
(43, 'HysteresisNear2', 142, 2, 1, 58, 6, 583, NULL, NULL, '142', 'Near hysteresis 2', 'Hystérésis proche 2', 'Hysterese nah 2', 'Histéresis cercana 2', 'Isteresi vicina 2', '近端迟滞2', 1, 0, 2, 1, 0),
(44, 'HysteresisFar2', 144, 2, 1, 58, 6, 583, NULL, NULL, '144', 'Far hysteresis 2', 'Hystérésis éloignée 2', 'Hysterese fern 2', 'Histéresis lejana 2', 'Isteresi lontana 2', '远端迟滞2', 1, 0, 2, 1, 0),
(45, 'ChangeOn2', 146, 2, 4, 1, 1, 255, NULL, NULL, '146', 'Cycles to switch on 2', 'Cycles d''activation 2', 'Zyklen zum Einschalten 2', 'Ciclos de activación 2', 'Cicli di attivazione 2', '接通周期数2', 1, 0, 2, 1, 0),
(46, 'ChangeOff2', 148, 2, 4, 1, 1, 255, NULL, NULL, '148', 'Cycles to switch off 2', 'Cycles de désactivation 2', 'Zyklen zum Ausschalten 2', 'Ciclos de desactivación 2', 'Cicli di disattivazione 2', '断开周期数2', 1, 0, 2, 1, 0),
(47, 'EcholossLimit2', 150, 2, 4, 10, 1, 255, NULL, NULL, '150', 'Loss of echo cycles 2', 'Cycles de perte d''écho 2', 'Zyklen Echoverlust 2', 'Ciclos de pérdida de eco 2', 'Cicli perdita eco 2', '回波丢失周期数2', 1, 0, 2, 1, 0),
(48, 'EcholossState2', 152, 1, 15, 0, 0, 2, '0|1|2', NULL, '152', 'Output 2 on loss of echo', 'Sortie 2 sur perte d''écho', 'Ausgang 2 bei Echoverlust', 'Salida 2 en pérdida de eco', 'Uscita 2 su perdita eco', '回波丢失时输出2', 1, 0, 2, 1, 0),
(49, 'PulseLength2', 153, 2, 2, 0, 0, 60000, NULL, NULL, '153', 'Pulse length 2', 'Durée d''impulsion 2', 'Impulsdauer 2', 'Duración de impulso 2', 'Durata impulso 2', '脉冲长度2', 1, 0, 2, 1, 0),
(50, 'DelaysOn2', 155, 2, 2, 0, 0, 60000, NULL, NULL, '155', 'Switch-on delay 2', 'Retard à l''activation 2', 'Einschaltverzögerung 2', 'Retardo de activación 2', 'Ritardo di attivazione 2', '接通延时2', 1, 0, 2, 1, 0),
(51, 'DelaysOff2', 157, 2, 2, 0, 0, 60000, NULL, NULL, '157', 'Switch-off delay 2', 'Retard à la désactivation 2', 'Ausschaltverzögerung 2', 'Retardo de desactivación 2', 'Ritardo di disattivazione 2', '断开延时2', 1, 0, 2, 1, 0),
(52, 'FirmwareVersionDualOutput', 160, 4, 0, NULL, NULL, NULL, NULL, NULL, '160', 'Firmware version', 'Version du micrologiciel', 'Firmwareversion', 'Versión de firmware', 'Versione firmware', '固件版本', 0, 1, 0, 0, 0),
-- 53-62: CAN J1939
(53, 'NoisePhaseDetectMode', 159, 1, 19, 0, 0, 2, '0|2', NULL, '159', 'Noise detection', 'Détection de bruit', 'Störerkennung', 'Detección de ruido', 'Rilevamento rumore', '噪声检测', 1, 0, 0, 1, 0),
(54, 'NoisePhaseDetectThreshold', 164, 2, 6, 100, 100, 6400, NULL, NULL, '164', 'Noise threshold', 'Seuil de bruit', 'Störschwelle', 'Umbral de ruido', 'Soglia rumore', '噪声阈值', 1, 0, 0, 1, 0),
(55, 'NoiseIndicationTimeDelayOff', 166, 2, 2, 1000, 0, 60000, NULL, NULL, '166', 'Noise indication off-delay', 'Retard fin d''indication de bruit', 'Ausschaltverzögerung Störanzeige', 'Retardo fin de indicación de ruido', 'Ritardo fine indicazione rumore', '噪声指示关断延时', 1, 0, 0, 1, 0),
(56, 'EcuNameWord1', 168, 2, 6, 0, 0, 65535, NULL, NULL, '168', 'ECU name word 1', 'Nom ECU mot 1', 'ECU-Name Wort 1', 'Nombre ECU palabra 1', 'Nome ECU parola 1', 'ECU名称字1', 1, 0, 0, 0, 0),
(57, 'EcuNameWord2', 170, 2, 6, 0, 0, 65535, NULL, NULL, '170', 'ECU name word 2', 'Nom ECU mot 2', 'ECU-Name Wort 2', 'Nombre ECU palabra 2', 'Nome ECU parola 2', 'ECU名称字2', 1, 0, 0, 0, 0),
(58, 'EcuNameWord3', 172, 2, 6, 0, 0, 65535, NULL, NULL, '172', 'ECU name word 3', 'Nom ECU mot 3', 'ECU-Name Wort 3', 'Nombre ECU palabra 3', 'Nome ECU parola 3', 'ECU名称字3', 1, 0, 0, 0, 0),
(59, 'EcuNameWord4', 174, 2, 6, 0, 0, 65535, NULL, NULL, '174', 'ECU name word 4', 'Nom ECU mot 4', 'ECU-Name Wort 4', 'Nombre ECU palabra 4', 'Nome ECU parola 4', 'ECU名称字4', 1, 0, 0, 0, 0),
(60, 'SourceAddress', 176, 1, 6, 128, 0, 253, NULL, NULL, '176', 'Source address', 'Adresse source', 'Quelladresse', 'Dirección de origen', 'Indirizzo sorgente', '源地址', 1, 0, 0, 1, 0),
(61, 'DestinationAddress', 177, 1, 6, 255, 0, 255, NULL, NULL, '177', 'Destination address', 'Adresse destination', 'Zieladresse', 'Dirección de destino', 'Indirizzo destinazione', '目标地址', 1, 0, 0, 1, 0),
(62, 'FirmwareVersion_WB', 199, 4, 0, NULL, NULL, NULL, NULL, NULL, '199', 'Firmware version', 'Version du micrologiciel', 'Firmwareversion', 'Versión de firmware', 'Versione firmware', '固件版本', 0, 1, 0, 0, 0),
-- 63-66: 1 m window; 67-70: 2 m window
(63, 'Near', 62, 2, 1, 350, 350, 5830, NULL, NULL, '62', 'Near limit', 'Limite proche', 'Nahgrenze', 'Límite cercano', 'Limite vicino', '近限', 1, 0, 1, 1, 0),
(64, 'Far', 64, 2, 1, 5830, 350, 5830, NULL, NULL, '64', 'Far limit', 'Limite éloignée', 'Ferngrenze', 'Límite lejano', 'Limite lontano', '远限', 1, 0, 1, 1, 0),
(65, 'Deadband', 77, 2, 1, 350, NULL, NULL, NULL, NULL, '77', 'Dead band', 'Zone morte', 'Blindzone', 'Zona muerta', 'Zona morta', '盲区', 1, 1, 0, 0, 0),
(66, 'Range', 79, 2, 1, 5830, NULL, NULL, NULL, NULL, '79', 'Range', 'Portée', 'Reichweite', 'Alcance', 'Portata', '量程', 1, 1, 0, 0, 0),
(67, 'Near', 62, 2, 1, 580, 580, 11660, NULL, NULL, '62', 'Near limit', 'Limite proche', 'Nahgrenze', 'Límite cercano', 'Limite vicino', '近限', 1, 0, 1, 1, 0),
(68, 'Far', 64, 2, 1, 11660, 580, 11660, NULL, NULL, '64', 'Far limit', 'Limite éloignée', 'Ferngrenze', 'Límite lejano', 'Limite lontano', '远限', 1, 0, 1, 1, 0),
(69, 'Deadband', 77, 2, 1, 580, NULL, NULL, NULL, NULL, '77', 'Dead band', 'Zone morte', 'Blindzone', 'Zona muerta', 'Zona morta', '盲区', 1, 1, 0, 0, 0),
(70, 'Range', 79, 2, 1, 11660, NULL, NULL, NULL, NULL, '79', 'Range', 'Portée', 'Reichweite', 'Alcance', 'Portata', '量程', 1, 1, 0, 0, 0);

-- Groups: every sensor 1-25 and 26-33; discrete or CAN output 1 34-37; analog output 1 38; output 2 39-52;
-- CAN 53-62; 1 m sensors 63-66, 2 m sensors 67-70.
INSERT INTO SensorParameters (Sensor_Reference, Parameter_Id)
SELECT s.Reference, p.Id FROM Sensors s, Parameters p
WHERE s.IsActive = 1 AND (p.Id <= 33
   OR (p.Id BETWEEN 34 AND 37 AND s.Reference IN ('XX18-1M-P', 'XX30-2M-PP', 'XX18-1M-N', 'XX30-2M-CAN'))
   OR (p.Id = 38 AND s.Reference = 'XX18-2M-IP')
   OR (p.Id BETWEEN 39 AND 52 AND s.Reference IN ('XX18-2M-IP', 'XX30-2M-PP'))
   OR (p.Id BETWEEN 53 AND 62 AND s.Reference = 'XX30-2M-CAN')
   OR (p.Id BETWEEN 63 AND 66 AND s.SensingDistance_Id = 1)
   OR (p.Id BETWEEN 67 AND 70 AND s.SensingDistance_Id = 2));

COMMIT;
