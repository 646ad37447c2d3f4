-- The rows the example needs: login's operation row and two branches of firm LD-0001.
delete from tbltempoperationstatistics where nopercode = -1;
insert into tbltempoperationstatistics (nopercode, coperationname) values (-1, '127.0.0.1');
delete from branch where firmnumber = 'LD-0001';
insert into branch (firmnumber, branchcode, branchname) values ('LD-0001', '001', 'Head Office'), ('LD-0001', '002', 'Pune');
