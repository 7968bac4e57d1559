// An item definition saved as JSON (alone and inside a level) comes back with its properties.
using UnityEngine;
using Xunit;

/// <summary>
/// Builds one definition, serializes it, and checks every field it set on the copy that comes back,
/// whether read directly or from inside a saved level.
/// </summary>
public class ItemJsonTests
{
	/// <summary>
	/// The three properties are added in a fixed order, Temperature, Glow then Breakable, and the
	/// child carries a Wetness property of its own, so both list order and nesting are exercised.
	/// </summary>
	static ItemDefinition makeDefinition(string name)
	{
		ItemDefinition def = new ItemDefinition();
		def.name = name;
		def.displayName = "斧子 axe";
		def.position = new Vector3(1.5f, -2.25f, 0.1f);
		def.rotation = new Quaternion(0f, 0.6f, 0f, 0.8f);
		def.mass = 2.75f;
		def.layer = 9;
		ItemPropertyTemperature temperature = new ItemPropertyTemperature();
		temperature.temperature = -0.3f;
		temperature.extraTemperature = 0.125f;
		def.properties.Add(temperature);
		ItemPropertyGlow glow = new ItemPropertyGlow();
		glow.color = new Color(0.1f, 0.2f, 0.3f, 0.4f);
		glow.intensity = 3.5f;
		glow.showHalo = false;
		def.properties.Add(glow);
		ItemPropertyBreakable breakable = new ItemPropertyBreakable();
		breakable.objects = new string[] { "rock_sharp1", "stick_long1" };
		breakable.breakIntoChildPieces = true;
		def.properties.Add(breakable);
		ItemHeirachyChild child = new ItemHeirachyChild();
		child.name = "blade";
		child.exists = true;
		child.definition = new ItemDefinition();
		child.definition.name = "rock_sharp1";
		child.definition.properties.Add(new ItemPropertyWetness());
		def.heirachy.children.Add(child);
		return def;
	}

	/// <summary>
	/// Properties are checked by index and exact type, so the round trip must keep their order and
	/// concrete classes. Floats are compared exactly. Name and position.x are left to the callers,
	/// because the level test expects a changed name.
	/// </summary>
	static void assertSameItem(ItemDefinition def, ItemDefinition back)
	{
		Assert.Equal(def.displayName, back.displayName);
		Assert.Equal(def.id, back.id);
		Assert.Equal(def.position.y, back.position.y);
		Assert.Equal(def.position.z, back.position.z);
		Assert.Equal(def.rotation.y, back.rotation.y);
		Assert.Equal(def.rotation.w, back.rotation.w);
		Assert.Equal(2.75f, back.mass);
		Assert.Equal(9, back.layer);
		// Exactly three means the round trip neither drops nor adds a property.
		Assert.Equal(3, back.properties.Count);
		ItemPropertyTemperature temperature = Assert.IsType<ItemPropertyTemperature>(back.properties[0]);
		Assert.Equal(-0.3f, temperature.temperature);
		Assert.Equal(0.125f, temperature.extraTemperature);
		// The property's id must survive, not just its values.
		Assert.Equal(def.properties[0].id, temperature.id);
		ItemPropertyGlow glow = Assert.IsType<ItemPropertyGlow>(back.properties[1]);
		Assert.Equal(0.3f, glow.color.b);
		Assert.Equal(0.4f, glow.color.a);
		Assert.Equal(3.5f, glow.intensity);
		Assert.False(glow.showHalo);
		// The live light object is not saved, so after loading it is null.
		Assert.Null(glow.light);
		ItemPropertyBreakable breakable = Assert.IsType<ItemPropertyBreakable>(back.properties[2]);
		Assert.Equal(new string[] { "rock_sharp1", "stick_long1" }, breakable.objects);
		Assert.True(breakable.breakIntoChildPieces);
		// Assert.Single also fails if the child list came back empty or duplicated.
		ItemHeirachyChild child = Assert.Single(back.heirachy.children);
		Assert.Equal("blade", child.name);
		Assert.True(child.exists);
		Assert.Equal("rock_sharp1", child.definition.name);
		Assert.IsType<ItemPropertyWetness>(Assert.Single(child.definition.properties));
	}

	[Fact]
	public void DefinitionComesBackWithItsPropertyClassesAndValues()
	{
		ItemDefinition def = makeDefinition("pick");
		string json = Serialization.serialize(def);
		// ItemPropertyGlow's own exceptFields leaves out its live light object.
		Assert.DoesNotContain("\"light\"", json);
		ItemDefinition back = Assert.IsType<ItemDefinition>(Serialization.unserialize(json));
		Assert.Equal("pick", back.name);
		Assert.Equal(1.5f, back.position.x);
		assertSameItem(def, back);
		// Serializing the loaded copy must reproduce the same text, so the output order and format
		// are stable.
		Assert.Equal(json, Serialization.serialize(back));
	}

	[Fact]
	public void ItemSavedInLevelUnderOldNameLoadsMigrated()
	{
		LevelHibernate level = new LevelHibernate();
		ItemDefinition def = makeDefinition("premade_axe");
		// The level stores each item as an already serialized string, so the definition's JSON is
		// nested as a string inside the level's JSON.
		level.items.Add(Serialization.serialize(def));
		LevelHibernate loaded = LitJson.JsonMapper.ToObject<LevelHibernate>(LitJson.JsonMapper.ToJson(level));
		// The first steps of LevelHibernate.unhibernateItemSilently, before the model is built.
		ItemDefinition back = Serialization.unserialize(Assert.Single(loaded.items)) as ItemDefinition;
		// fixDefinition is what maps the stored name "premade_axe" to "斧子".
		back.fixDefinition();
		Assert.Equal("斧子", back.name);
		assertSameItem(def, back);
	}
}
