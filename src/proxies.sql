CREATE TABLE CONNECTIONS (
    ID INTEGER PRIMARY KEY,
    SSID TEXT,
    IP TEXT,
    PORT TEXT,
    Required YESNO,
    dhcp YESNO DEFAULT 1,
    dIP TEXT,
    dSub TEXT,
    dGate TEXT,
    dns TEXT
);
