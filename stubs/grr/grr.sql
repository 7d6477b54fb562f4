-- The GRR room-booking database (MySQL dialect), reduced to the tables and columns that the booking engine's
-- ODBC query reads (bookingSystem.chercheEvenementsRoomGRR). Times in grr_entry are Unix seconds, as in GRR.
-- Loaded by start.sh into the database `grr`; safe to load again.
CREATE TABLE IF NOT EXISTS grr_area (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  area_name VARCHAR(30) NOT NULL DEFAULT ''
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS grr_room (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  area_id INT NOT NULL DEFAULT 0,
  room_name VARCHAR(60) NOT NULL DEFAULT ''
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS grr_type_area (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  type_letter CHAR(2) NOT NULL DEFAULT ''
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS grr_entry (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  start_time INT NOT NULL DEFAULT 0,
  end_time INT NOT NULL DEFAULT 0,
  room_id INT NOT NULL DEFAULT 0,
  `timestamp` TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  create_by VARCHAR(100) NOT NULL DEFAULT '',
  name VARCHAR(80) NOT NULL DEFAULT '',
  type CHAR(2) NOT NULL DEFAULT '',
  description TEXT
) DEFAULT CHARSET=utf8mb4;
