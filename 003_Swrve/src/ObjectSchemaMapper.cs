using System.Collections.Generic;

/// <summary>
/// Reshapes a flat parameter dictionary into nested dictionaries, using the EventSchema whose
/// EventId matches the event name. Subclasses fill EventSchemas in InitSchema.
/// </summary>
public class ObjectSchemaMapper : AnalyticsMapper
{
	public readonly List<EventSchema> EventSchemas = new List<EventSchema>();
	protected virtual string GetRootIdentifier() { return "root"; }
	protected virtual string GetSeparatorIdentifier() { return ":"; }
	
	/// <summary>
	/// InitSchema is virtual and runs from this base constructor, so an override runs before the
	/// derived constructor body. Only field initializers of the subclass have run by then.
	/// </summary>
	public ObjectSchemaMapper() { InitSchema(); }
	
	/// <summary>
	/// Virtual function responsible for instantiating EventSchemas
	/// </summary>
	protected virtual void InitSchema() { }
	
	/// <summary>
	/// Converts a parameter string of key-value-pairs to structured format
	/// See user implementation for examples
	/// </summary>
	/// <param name='eventName'>
	/// Name of the EventSchema to use (should exist in the EventSchemas list)
	/// </param>
	/// <param name='parameters'>
	/// Parameters passed to SaveEvent()
	/// </param>
	public Dictionary<string, object> MapEvents(string eventName, Dictionary<string, object> parameters)
	{
		Dictionary<string, object> mappedparameters = new Dictionary<string, object>(); //generate a hierarchical key-value pair Dictionary
		
		EventSchema eventSchema = EventSchemas.Find((EventSchema s) => { return s.EventId == eventName; }); //locate the schema format to use
		// This returns the caller's own dictionary, not a copy, so flat and nested results can
		// reach the logger.
		if (eventSchema == null) { return parameters; } //still return the same parameters to be logged without further parsing if no schema exists

		// Order matters. GenerateSchema creates each section dictionary before PropagateParameters
		// indexes into it. Stripping then drops every schema slot that was left null.
		GenerateSchema(mappedparameters, eventSchema);
		PropagateParameters(parameters, mappedparameters, eventSchema);
		mappedparameters = RecursiveStripSectionTags(mappedparameters);
		return mappedparameters;
	}
	
	/// <summary>
	/// Rebuilds the tree, keeping only the text after the last separator in each key. Null values
	/// are dropped, but empty sub-dictionaries are kept. Two keys that strip to the same name at
	/// one level make Add throw.
	/// </summary>
	private Dictionary<string, object> RecursiveStripSectionTags(Dictionary<string, object> mappedparameters)
	{
		Dictionary<string, object> retparams = new Dictionary<string, object>();
		foreach (KeyValuePair<string, object> pair in mappedparameters)
		{	object value = pair.Value;
			if(value == null) continue;
			string key = pair.Key;
			int separatorIndex = key.LastIndexOf(GetSeparatorIdentifier());
			if (separatorIndex >= 0) { key = key.Substring(separatorIndex + 1); } //i.e. the key is something like "object_a:object_aa:object_aa1_param001"
			if (value is Dictionary<string, object>) { value = RecursiveStripSectionTags(pair.Value as Dictionary<string, object>); }
			retparams.Add(key, value);
		}
		return retparams;
	}
	
	private void PropagateParameters(Dictionary<string, object> parameters, Dictionary<string, object> mappedparameters, EventSchema eventSchema)
	{
		foreach (KeyValuePair<string, object> pair in parameters) //go through our parameters (i.e. "hero_level", 2) and find its home in our structure
		{
			if(pair.Value == null) continue;
			// A key listed in several objects goes only to the first object, in Objects order.
			string section = FindSection(eventSchema, pair.Key);
			if (section == null) { continue; } //skip if we can't find it in our schema
			if (section == GetRootIdentifier()) { mappedparameters[pair.Key] = pair.Value; } //special case for root parameters that live directly inside the event dictionary
			else { (mappedparameters[section] as Dictionary<string, object>)[pair.Key] = pair.Value; }
		}
	}
	
	private string FindSection(EventSchema eventSchema, string key)
	{
		foreach (EventSchema.ObjectSchema os in eventSchema.Objects) { if (ArrayUtils.Contains<string>(os.Parameters, key)) { return os.Name; } }
		return null;
	}
	
	private void GenerateSchema(Dictionary<string, object> mappedparameters, EventSchema eventSchema)
	{
		foreach (EventSchema.ObjectSchema os in eventSchema.Objects)
		{
			// Root parameters get null placeholders at the top level, alongside the section
			// dictionaries.
			if (os.Name == GetRootIdentifier())
			{
				foreach (string strParam in os.Parameters) { AddParameter(mappedparameters, strParam, os, eventSchema); }
				continue; //we represent the root of the event, so these parameter keys go directly into the event dictionary and no sub dictionary is created
			}
			
			// Objects that share a Name are merged into one section dictionary.
			if (mappedparameters.ContainsKey(os.Name)) //if we're a subobject set of parameters and we've already been declared by a seperate key
			{
				Dictionary<string, object> internalSchema = mappedparameters[os.Name] as Dictionary<string, object>;
				foreach (string strParam in os.Parameters) { AddParameter(internalSchema, strParam, os, eventSchema); }
			}
			else //otherwise we're a new structure and we should start from scrap
			{
				Dictionary<string, object> internalSchema = new Dictionary<string, object>();
				foreach (string strParam in os.Parameters) { AddParameter(internalSchema, strParam, os, eventSchema); }
				mappedparameters.Add(os.Name, internalSchema);
			}
		}
	}
	
	/// <summary>
	/// Adds a null placeholder. If the key is already present, the first entry is kept and a
	/// warning is logged.
	/// </summary>
	private void AddParameter(Dictionary<string, object> parameters, string parameter, EventSchema.ObjectSchema objectSchema, EventSchema eventSchema)
	{
		if (parameters.ContainsKey(parameter))
		{
			Logger.WarnCh("Analytics", string.Format("Parameter {0} already exists in {1} for event {2}", parameter, objectSchema.Name, eventSchema.EventId));
			return; //ignore if this already exists as a key
		}
		
		parameters.Add(parameter, null);
	}
	
	public class EventSchema
	{
		public string EventId;
		public EventSchema.ObjectSchema[] Objects;
		public EventSchema(string eventId, params EventSchema.ObjectSchema[] objects) { EventId = eventId; Objects = objects; }
		public EventSchema(string eventId, EventSchema.ObjectSchema[] commonObjects, params EventSchema.ObjectSchema[] objects) { EventId = eventId; Objects = commonObjects; ArrayUtils.AddToArray<EventSchema.ObjectSchema>(ref Objects, objects); }
		
		/// <summary>
		/// Adds the group's full parameter list, while Add takes a chosen subset. Both return this
		/// so calls can be chained.
		/// </summary>
		public EventSchema AddAll<CG>(CG cg) where CG : CommonAnalyticEvents.IParameterGroupConfig { ArrayUtils.AddToArray<EventSchema.ObjectSchema>(ref Objects, new EventSchema.ObjectSchema(cg.Name, cg.All)); return this; }
		public EventSchema Add<CG>(CG cg, params string[] parameters) where CG : CommonAnalyticEvents.IParameterGroupConfig { ArrayUtils.AddToArray<EventSchema.ObjectSchema>(ref Objects, new EventSchema.ObjectSchema(cg.Name, parameters)); return this; }
		public EventSchema Add(string name, params string[] parameters) { ArrayUtils.AddToArray<EventSchema.ObjectSchema>(ref Objects, new EventSchema.ObjectSchema(name, parameters)); return this; }
		
		public class ObjectSchema
		{
			public string Name;
			public string[] Parameters;
			public ObjectSchema(string name, params string[] parameters) { Name = name; Parameters = parameters; }
		}
	}
}
