-- Part of the Oracle stand-in: what the library's SQL reads from Oracle itself and PostgreSQL with
-- orafce lacks. Loaded by stubs/start-database.sh after `create extension orafce`.

-- Oracle's dictionary view of directory objects. LDOUTPUT is the directory that login needs; as
-- in Oracle, it is data that the database administrator creates.
create table public.dba_directories (
    owner varchar default 'SYS',
    directory_name varchar primary key,
    directory_path varchar
);
insert into public.dba_directories (directory_name, directory_path) values ('LDOUTPUT', '/tmp/ldoutput');

-- sys_context('userenv', …): the session's client address, user and module.
create function oracle.sys_context(namespace text, parameter text) returns text
language sql stable as $$
    select case lower(parameter)
        when 'ip_address' then host(inet_client_addr())
        when 'session_user' then upper(session_user::text)
        when 'module' then nullif(current_setting('application_name'), '')
    end
$$;

-- Utl_Inaddr.Get_Host_Address: the database host's address.
create schema utl_inaddr;
create function utl_inaddr.get_host_address() returns text
language sql stable as $$ select host(inet_server_addr()) $$;

-- Decode of a number against a number of another type (Oracle converts; orafce's decode wants
-- the compared values of one type).
create function oracle.decode(numeric, numeric, numeric, numeric) returns numeric
language sql immutable as $$ select case when $1 = $2 or ($1 is null and $2 is null) then $3 else $4 end $$;

-- Trim of a number or a date, and Nvl of the text that comes back, as Oracle converts them. The
-- stand-in sends Trim(...) here, since PostgreSQL reads a bare trim(...) as its own btrim.
create function oracle.trim(text) returns text
language sql immutable as $$ select nullif(btrim($1), '') $$;
create function oracle.trim(numeric) returns text
language sql immutable as $$ select $1::text $$;
create function oracle.trim(timestamp) returns text
language sql immutable as $$ select $1::text $$;
create function oracle.nvl(text, text) returns text
language sql immutable as $$ select coalesce($1, $2) $$;
create function oracle.nvl(text, numeric) returns text
language sql immutable as $$ select coalesce($1, $2::text) $$;

-- Oracle subtracts one date from another as a number of days; PostgreSQL gives an interval.
create function oracle.date_days(timestamp, timestamp) returns numeric
language sql immutable as $$ select extract(epoch from ($1 operator(pg_catalog.-) $2)) / 86400 $$;
create operator oracle.- (leftarg = timestamp, rightarg = timestamp, function = oracle.date_days);
