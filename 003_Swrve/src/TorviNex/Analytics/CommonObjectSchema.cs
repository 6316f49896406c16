/*
 * Registers the field layouts of the common analytics events with the schema mapper base class.
 * InitSchema keeps whatever the base registers, then appends one EventSchema per event name, each
 * built by chained calls. AddAll pulls in every parameter of a group through that group's shared
 * config instance, while Add names a group followed by only the keys to keep. Those keys are
 * written as group, ":" and field, the same character GetSeparatorIdentifier returns, and the two
 * overrides at the end supply the root name and separator the base class uses.
 */
namespace TorviNex.Analytics
{
    public class CommonObjectSchema: ObjectSchemaMapper
    {
        public CommonObjectSchema() : base()
        {
        }

        protected override void InitSchema()
        {
            // Runs the base setup first so the schemas it registers are kept; leaving this call
            // out would drop them.
            base.InitSchema();

            // session.start is the widest schema, taking complete root, application, attribution,
            // client, device and session groups.
            EventSchemas.Add(new ObjectSchemaMapper.EventSchema("session.start")
                .AddAll<CommonAnalyticEvents.RootParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.RootParameters>.Instance)
                .AddAll<CommonAnalyticEvents.ApplicationParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.ApplicationParameters>.Instance)
                .AddAll<CommonAnalyticEvents.AttributionParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.AttributionParameters>.Instance)
                .AddAll<CommonAnalyticEvents.ClientParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.ClientParameters>.Instance)
                .AddAll<CommonAnalyticEvents.DeviceParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.DeviceParameters>.Instance)
                .AddAll<CommonAnalyticEvents.SessionParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.SessionParameters>.Instance));

            // session.end has no attribution or device data, and its application group is cut to
            // three keys: app_id, app_version and config_version.
            EventSchemas.Add(new ObjectSchemaMapper.EventSchema("session.end")
                .AddAll<CommonAnalyticEvents.RootParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.RootParameters>.Instance)
                .AddAll<CommonAnalyticEvents.ClientParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.ClientParameters>.Instance)
                .Add("application", "application:app_id", "application:app_version", "application:config_version")
                .AddAll<CommonAnalyticEvents.SessionParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.SessionParameters>.Instance));

            // Performance events keep just session_id and start_time from the session group, plus
            // the same three application keys as session.end, and then take the complete
            // performance group.
            EventSchemas.Add(new ObjectSchemaMapper.EventSchema("performance")
                .AddAll<CommonAnalyticEvents.RootParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.RootParameters>.Instance)
                .AddAll<CommonAnalyticEvents.ClientParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.ClientParameters>.Instance)
                .Add("session", "session:session_id", "session:start_time")
                .Add("application", "application:app_id", "application:app_version", "application:config_version")
                .AddAll<CommonAnalyticEvents.PerformanceParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.PerformanceParameters>.Instance));


			// Same parameter list as "performance" with only the event name changed; each event
			// builds its own schema, so editing one leaves the others as they are.
			EventSchemas.Add(new ObjectSchemaMapper.EventSchema("performance_startup")
				.AddAll<CommonAnalyticEvents.RootParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.RootParameters>.Instance)
				.AddAll<CommonAnalyticEvents.ClientParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.ClientParameters>.Instance)
				.Add("session", "session:session_id", "session:start_time")
				.Add("application", "application:app_id", "application:app_version", "application:config_version")
				.AddAll<CommonAnalyticEvents.PerformanceParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.PerformanceParameters>.Instance));

			// Another copy of the "performance" layout under its own event name.
			EventSchemas.Add(new ObjectSchemaMapper.EventSchema("performance_fps_buckets")
			                 .AddAll<CommonAnalyticEvents.RootParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.RootParameters>.Instance)
			                 .AddAll<CommonAnalyticEvents.ClientParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.ClientParameters>.Instance)
			                 .Add("session", "session:session_id", "session:start_time")
			                 .Add("application", "application:app_id", "application:app_version", "application:config_version")
			                 .AddAll<CommonAnalyticEvents.PerformanceParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.PerformanceParameters>.Instance));

			// Another copy of the "performance" layout, again built separately.
			EventSchemas.Add(new ObjectSchemaMapper.EventSchema("performance_loading")
				.AddAll<CommonAnalyticEvents.RootParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.RootParameters>.Instance)
				.AddAll<CommonAnalyticEvents.ClientParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.ClientParameters>.Instance)
				.Add("session", "session:session_id", "session:start_time")
				.Add("application", "application:app_id", "application:app_version", "application:config_version")
				.AddAll<CommonAnalyticEvents.PerformanceParameters>(CommonAnalyticEvents.ParameterGroupConfig<CommonAnalyticEvents.PerformanceParameters>.Instance));
        }

        /// <summary>
        /// Name the base class uses for the top-level group.
        /// </summary>
        protected override string GetRootIdentifier()
            { return "root"; }

        /// <summary>
        /// The keys passed to Add above, such as "session:session_id", use this same character
        /// between group and field, so the two must be changed together.
        /// </summary>
        protected override string GetSeparatorIdentifier()
            { return ":"; }
    }
}
