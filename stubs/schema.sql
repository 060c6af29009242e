-- Stand-in for the ERP's Oracle database: schema INTEX with the columns that the report's queries name,
-- and a small sample. Keys are fixed-width as the ERP keeps them; Chinese text is stored as the ERP
-- stores it, GB2312 bytes read as Latin-1 characters (pg_temp.gb() below writes that readably).
SET client_encoding = 'UTF8';
CREATE SCHEMA intex;
ALTER DATABASE intex SET search_path = intex;
SET search_path = intex;

-- Oracle's one-argument TO_NUMBER
CREATE FUNCTION to_number(text) RETURNS numeric LANGUAGE sql IMMUTABLE AS $$ SELECT $1::numeric $$;
CREATE FUNCTION pg_temp.gb(text) RETURNS text LANGUAGE sql AS $$ SELECT convert_from(convert_to($1, 'EUC_CN'), 'LATIN1') $$;

CREATE TABLE abkopf (abkmandant varchar(2), abkaufkrs varchar(2), abkauflfd varchar(4), abkkdauftnr varchar(20),
  abkkdzeich varchar(30), abkaufttxt1 varchar(40), abkaedat numeric(8), abkartsb varchar(4));
CREATE TABLE hrstamm (hrmandant varchar(2), hrbenid varchar(4), hrnname varchar(30));
CREATE TABLE abpos (abpmandant varchar(2), abpaufkrs varchar(2), abpauflfd varchar(4), abpaufpos varchar(3),
  abpart varchar(20), abpvar varchar(2), abpfarbe varchar(10), abpstartdat numeric(8), abpenddat numeric(8),
  abpwakz varchar(1), abpsollmenge1 numeric, abpsollmenge2 numeric, abpsollmenge8 numeric,
  abpbeschich varchar(10), abpliefnr varchar(8));
CREATE TABLE liefdat (lsmandant varchar(2), lsliefnr varchar(8), lsname1 varchar(40));
CREATE TABLE abfolge (abfmandant varchar(2), abfaufkrs varchar(2), abfauflfd varchar(4), abfaufpos varchar(3),
  abfliefnr varchar(8), abfmanuelkz varchar(1));
CREATE TABLE abpr (araufkrs varchar(2), arauflfd varchar(4), araufpos varchar(3), arafolge varchar(3), arwert numeric);
CREATE TABLE sddat (sdsa varchar(4), sdkey varchar(30), sddaten varchar(100));
CREATE TABLE wastamm (wamandant varchar(2), waart varchar(20), wavar varchar(2), warwbrt numeric, wafbrtl numeric,
  walaeaend numeric);
CREATE TABLE fabric_composition (stuelimandant varchar(2), waart varchar(20), wavar varchar(2), type varchar(1),
  composition varchar(60));
CREATE TABLE txtind (txtimandant varchar(2), txtipind varchar(8), txtitxtart varchar(3), txtisind varchar(60));
CREATE TABLE txtkon (txtkmandant varchar(2), txtkpind varchar(8), txtkpos numeric(3), txtktext varchar(60));
CREATE TABLE wbbst (wbbmandant varchar(2), wbbaufkrs varchar(2), wbbauflfd varchar(4), wbbaufpos varchar(3),
  wbbtp varchar(2), wbbstknr varchar(10), wbbart varchar(20), wbbfarbe varchar(10), wbbvar varchar(2),
  wbbsstklg numeric, wbbistklg numeric, wbbzensur varchar(1), wbbzensurkz varchar(1), wbblo varchar(4),
  wbblb varchar(4), wbblp varchar(6), wbbdpart varchar(10), wbbeindat numeric(8), wbbbem varchar(40));

-- order 26-0345 with positions 001 and 002
INSERT INTO abkopf VALUES ('00', '26', '0345', 'PO-7781', 'CM-2026-118', pg_temp.gb('加急订单'), 20261201, 'ZW01');
INSERT INTO hrstamm VALUES ('00', 'ZW01', pg_temp.gb('张伟'));
INSERT INTO abpos VALUES
  ('00', '26', '0345', '001', rpad('A100', 20), '01', rpad('20', 10), 20261205, 20261220, 'F', 60000, 60000, 1200, 'WH01', '00000011'),
  ('00', '26', '0345', '002', rpad('B200', 20), '02', rpad('35', 10), 20261206, 20261222, 'F', 30000, 30000, 600, 'WH01', '00000011');
INSERT INTO liefdat VALUES ('00', '00000011', pg_temp.gb('坯布供应商')), ('00', '00000022', pg_temp.gb('华丰印染厂'));
INSERT INTO abfolge VALUES ('00', '26', '0345', '001', '00000022', 'N');
INSERT INTO abpr VALUES ('26', '0345', '001', '000', 12500);
INSERT INTO sddat VALUES ('9998', '00' || rpad('WH01', 10), 'X' || pg_temp.gb('漂白色'));
INSERT INTO wastamm VALUES ('00', rpad('A100', 20), '01', 1500, 1450, 350);
INSERT INTO fabric_composition VALUES ('00', rpad('A100', 20), '01', 'F', pg_temp.gb('棉') || '100%');

-- 'WAE' note keyed by article, variant and colour; 'ABP' note keyed by the order
INSERT INTO txtind VALUES ('00', 'P0000001', 'WAE', rpad('00WAE', 14) || rpad('A100', 20) || '01' || 'C' || rpad('20', 10)),
  ('00', 'P0000002', 'ABP', rpad('260345001', 60));
INSERT INTO txtkon VALUES ('00', 'P0000001', 1, pg_temp.gb('手感柔软')), ('00', 'P0000001', 2, pg_temp.gb('注意色差')),
  ('00', 'P0000002', 1, pg_temp.gb('先做小样')), ('00', 'P0000002', 2, pg_temp.gb('客户确认后大货'));

-- grey rolls of position 001: lot 01 with three rolls, lot 02 with two
INSERT INTO wbbst VALUES
  ('00', '26', '0345', '001', '01', '2600001', rpad('A100', 20), rpad('20', 10), '01', 100000, 98500, 'A', '1', 'L1', 'B1', 'P01', 'D2601', 20261203, pg_temp.gb('边疵')),
  ('00', '26', '0345', '001', '01', '2600002', rpad('A100', 20), rpad('20', 10), '01', 100000, 101000, 'A', '1', 'L1', 'B1', 'P02', 'D2601', 20261203, NULL),
  ('00', '26', '0345', '001', '01', '2600003', rpad('A100', 20), rpad('20', 10), '01', 100000, 99500, 'B', '2', 'L1', 'B2', 'P03', 'D2601', 20261204, NULL),
  ('00', '26', '0345', '001', '02', '2600004', rpad('A100', 20), rpad('20', 10), '01', 150000, 149000, 'A', '1', 'L2', 'B1', 'P04', 'D2602', 20261205, NULL),
  ('00', '26', '0345', '001', '02', '2600005', rpad('A100', 20), rpad('20', 10), '01', 150000, 150500, 'A', '1', 'L2', 'B1', 'P05', 'D2602', 20261205, pg_temp.gb('色花'));
