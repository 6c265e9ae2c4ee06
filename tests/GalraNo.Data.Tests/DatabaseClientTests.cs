using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using Xunit;

namespace GalraNo.Data.Tests
{
    /// <summary>
    /// The statements below are the first commit's own, run through DatabaseClient on the SQL
    /// Server stand-in that the test configuration selects.
    /// </summary>
    public class DatabaseClientTests
    {
        public DatabaseClientTests()
        {
            File.Delete("galrano-test.db");
        }

        private static DatabaseClient Open()
        {
            return new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString);
        }

        [Fact]
        public void SelectReadsAnOptionByParameters()
        {
            using (DatabaseClient db = Open())
            {
                db.ExecuteNonQuery("INSERT INTO configuration_options (app_name, instance_name, key_name, option_value) VALUES (@a, @i, @k, @v)",
                    new SmartParam("@a", "API"), new SmartParam("@i", "PLSR Client"), new SmartParam("@k", "URI"), new SmartParam("@v", "net.tcp://localhost/plsr"));

                // ApiUserRegistrationProxy.RegisterUser
                string uri = db.ExecuteSmartValue(
                    "SELECT option_value FROM configuration_options WHERE app_name = @app_nameParam AND instance_name = @instance_nameParam AND key_name = @key_nameParam",
                    new SmartParam("@app_nameParam", "api"),
                    new SmartParam("@instance_nameParam", "PLSR Client"),
                    new SmartParam("@key_nameParam", "URI")).GetString();

                Assert.Equal("net.tcp://localhost/plsr", uri);
            }
        }

        [Fact]
        public void InsertWithBareParameterNamesStoresTheRow()
        {
            Guid fileKey = Guid.NewGuid();
            byte[] bytes = { 1, 2, 3 };
            using (DatabaseClient db = Open())
            {
                // DBVault.EHRDBStore and EHRDBRetrieve
                int rows = db.ExecuteNonQuery("INSERT INTO binarydataimg (enterprise_id , practice_id , binaryid , binarytype , binarydescription , create_timestamp , created_by , modify_timestamp , modified_by , binarydata ) VALUES (param_enterprise_id_param , param_practice_id_param , param_binaryid_param , param_binarytype_param , param_binarydescription_param , param_create_timestamp_param , param_created_by_param , param_modify_timestamp_param , param_modified_by_param , param_binarydata_param )",
                    new SmartParam("param_enterprise_id_param", "00001", DBCommand.DbDataTypes.Char),
                    new SmartParam("param_practice_id_param", "0001", DBCommand.DbDataTypes.Char),
                    new SmartParam("param_binaryid_param", fileKey, DBCommand.DbDataTypes.UniqueIdentifier),
                    new SmartParam("param_binarytype_param", "jpg", DBCommand.DbDataTypes.Char),
                    new SmartParam("param_binarydescription_param", "None", DBCommand.DbDataTypes.Char),
                    new SmartParam("param_create_timestamp_param", DateTime.Now, DBCommand.DbDataTypes.DateTime),
                    new SmartParam("param_created_by_param", 7, DBCommand.DbDataTypes.VarChar),
                    new SmartParam("param_modify_timestamp_param", DateTime.Now, DBCommand.DbDataTypes.DateTime),
                    new SmartParam("param_modified_by_param", 7, DBCommand.DbDataTypes.VarChar),
                    new SmartParam("param_binarydata_param", bytes, DBCommand.DbDataTypes.Image));
                Assert.Equal(1, rows);

                using (DBCommand command = db.CreateDBCommand("SELECT binarydata, binarydescription from binarydataimg where binaryid = param_file_id", new SmartParam("param_file_id", fileKey.ToString().ToUpper())))
                using (IDataReader reader = command.ExecuteReader(CommandBehavior.SequentialAccess))
                {
                    Assert.True(reader.Read());
                    Assert.Equal(bytes, (byte[])reader.GetValue(0));
                }
            }
        }

        [Fact]
        public void StoredProcedureReturnsTomorrowsPatients()
        {
            Guid patient = Guid.NewGuid();
            using (DatabaseClient db = Open())
            {
                foreach (var appointment in new[] { Tuple.Create(patient, 1, "N"), Tuple.Create(Guid.NewGuid(), 1, "Y"), Tuple.Create(Guid.NewGuid(), 2, "N") })
                {
                    db.ExecuteNonQuery("INSERT INTO appointments (appt_id, enterprise_id, person_id, appt_date, cancel_ind) VALUES (@id, @ent, @person, @date, @cancel)",
                        new SmartParam("@id", Guid.NewGuid()), new SmartParam("@ent", "00001"), new SmartParam("@person", appointment.Item1),
                        new SmartParam("@date", DateTime.Today.AddDays(appointment.Item2).ToString("yyyyMMdd")), new SmartParam("@cancel", appointment.Item3));
                }

                // AppFabricPatientDataAccess.GetNextDayAppointmentPatients
                var results = new List<Guid>();
                using (DBCommand command = db.CreateDBCommand("ng_mobile_GetNextDayAppointmentPatients", new SmartParam("@pi_enterprise_id", "00001", ParameterDirection.Input)))
                using (IDataReader reader = command.ExecuteReader(CommandBehavior.Default))
                {
                    while (reader.Read())
                        results.Add(reader.IsDBNull(0) ? Guid.Empty : reader.GetGuid(0));
                }

                Assert.Equal(new[] { patient }, results);
            }
        }

        [Fact]
        public void StoredProcedureOutputParametersComeBack()
        {
            using (DatabaseClient db = Open())
            {
                // EncounterHistoryDataAccess.GenerateNewEncounterNumber
                var numbers = new List<int>();
                for (int i = 0; i < 2; i++)
                {
                    List<SmartParam> parms = new List<SmartParam>();
                    parms.Add(new SmartParam("po_result_code", DBCommand.DbDataTypes.Int, ParameterDirection.Output));
                    parms.Add(new SmartParam("po_result_message", DBCommand.DbDataTypes.VarChar, ParameterDirection.Output));
                    parms.Add(new SmartParam("pi_counter_type", "0001encounter", ParameterDirection.Input));
                    parms.Add(new SmartParam("po_counter_nbr", DBCommand.DbDataTypes.Int, ParameterDirection.Output));
                    db.ExecuteStoredProcedure("ng_get_system_counter_nbr", parms.ToArray());
                    Assert.Equal(0, parms[0].Value.GetInt32Safe());
                    numbers.Add(parms[3].Value.GetInt32Safe());
                }
                Assert.Equal(new[] { 1, 2 }, numbers);
            }
        }

        public class Row
        {
            [GalraNo.iFX.Data.Entity.Column("app_name")]
            public string Name { get; set; }

            [GalraNo.iFX.Data.Entity.Column("key_name", CustomConverter = true)]
            public DayOfWeek Day { get; set; }

            static DayOfWeek ToDayOfWeek(NGValue value)
            {
                return (DayOfWeek)Enum.Parse(typeof(DayOfWeek), value.GetString());
            }
        }

        [Fact]
        public void EntityHelperFillsColumnsAndCustomConverters()
        {
            using (DatabaseClient db = Open())
            {
                db.ExecuteNonQuery("INSERT INTO configuration_options (app_name, instance_name, key_name) VALUES ('NGGO', 'Global', 'Monday')");
                using (var table = new SmartDataTable("SELECT TOP 1 app_name, key_name FROM configuration_options WITH (NOLOCK)", db))
                {
                    Row row = Assert.Single(new GalraNo.iFX.Data.Entity.EntityHelper<Row>(table));
                    Assert.Equal("NGGO", row.Name);
                    Assert.Equal(DayOfWeek.Monday, row.Day);
                }
            }
        }

        [Fact]
        public void SmartTransactionNotCommittedLeavesNoRow()
        {
            using (SmartTransaction transaction = SmartTransactionManager.Begin())
            {
                SmartTransactionManager.GetDatabaseClient(transaction.Id).ExecuteNonQuery(
                    "INSERT INTO user_mstr (user_id, last_name) VALUES (@user_id, @last_name)", new SmartParam("@user_id", 1), new SmartParam("@last_name", "Smith"));
            }

            using (DatabaseClient db = Open())
                Assert.Equal(0, db.ExecuteSmartValue("SELECT COUNT(*) FROM user_mstr").GetInt32Safe());
        }
    }
}
