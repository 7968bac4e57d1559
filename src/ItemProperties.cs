/*
 * Keeps per-item default settings in a static table keyed by canonical item name and copies them
 * onto items. init fills the table once through generator classes, adds a "_back" background copy
 * of every entry, then normalises collision scale, display name and material on all entries; each
 * static lookup calls init first. Lookups strip "(Clone)" and bracket wrappers from names.
 * applyProperties sets scale, rigidbody values, a fresh definition and per-item property clones;
 * reApplyProperties only refreshes the properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemProperties
{
    /// <summary>
    /// Keyed by canonical name; hasProperties and getProperties index the "empty" entry directly,
    /// so it must exist after init or KeyNotFoundException is thrown.
    /// </summary>
    public static Dictionary<string, ItemProperties> defaults = new Dictionary<string, ItemProperties>();
    public static bool initialised = false; // 是否已初始化
    public static Dictionary<string, bool> disallowedFields = new Dictionary<string, bool>(); // 不允许的字段

    // 碰撞方式常量
    public static int collisionMethodBox = 0; // 盒状碰撞
    public static int collisionMethodSphere = 1; // 球形碰撞
    public static int collisionMethodNone = 2; // 无碰撞
    public static int collisionMethodMesh = 3; // 网格碰撞

    public int collisionMethod = 0; // 碰撞方式
    public List<ItemProperty> properties = new List<ItemProperty>(); // 物品属性列表

    public string name; // 物品名称
    public bool carryExclusive = false; // 是否为独占式携带
    public bool kinematicUntilDragged = false; // 是否在拖动前保持运动学状态
    public bool kinematic = false; // 是否为运动学物体
    public int glow = 0; // 发光强度
    public bool ignoreAllCollisions = false; // 是否忽略所有碰撞
    public string[] variations; // 物品变体
    public bool mouseLook = false; // 是否朝向鼠标
    public bool dragUsingPhysics = false; // 是否使用物理拖拽
    public bool randomRotation = false; // 是否随机旋转
    public bool createInBackground = false; // 是否在背景中创建
    
    public bool fitCollisionToChildren = false; // 碰撞是否适应子物体
    public float drag = 1; // 阻力
    public bool faceMouse = false; // 是否面向鼠标
    public bool ignoreMouse = false; // 是否忽略鼠标
    public bool metaObject = false; // 是否为元对象

    public ItemPropertyWetness wetness; // 湿度属性

    public bool repeatUse = false; // 是否可重复使用
    public float collisionSize = 1; // 碰撞大小

    public float friction = 0.05f; // 摩擦力
    public float angularFriction = 0.5f; // 角摩擦力

    // 物品标识相关
    public string displayName = string.Empty; // 显示名称
    public string displayDescription = string.Empty; // 显示描述

    // 音效相关
    public string impactSound = string.Empty; // 碰撞音效
    public string dragSound = "drag_item"; // 拖拽音效
    public string startDragSound = string.Empty; // 开始拖拽音效
    public string destroySound = string.Empty; // 销毁音效
    public string ambientSound = string.Empty; // 环境音效
    public string pickupSound = string.Empty; // 拾取音效
    public string hitSound = string.Empty; // 受击音效
    public string breakSound = string.Empty; // 破坏音效
    public string pullOutSound = string.Empty; // 拔出音效

    // 缩放
    public Vector3 scaleVariationLow = Vector3.one; // 缩放范围下限
    public Vector3 scaleVariationHigh = Vector3.one; // 缩放范围上限
    public float scaleMultiplier = 1; // 缩放倍数(最终缩放=scaleVariation*scaleMultiplier)

    /// <summary>
    /// applyProperties multiplies this by the length of the drawn scale, so a scale of (1,1,1)
    /// gives a rigidbody mass of about 1.73 times this.
    /// </summary>
    public float mass = 1; // 质量
    public bool ignoreCollisionWithPlayer = true; // 是否忽略与玩家碰撞
    public Vector3 idleRotation = Vector3.zero; // 空闲时的旋转
    public int carryMode = ItemDefinition.carryModeNone; // 携带方式
    public float carrySpeed = 1; // 携带时的移动速度

    // 碰撞与携带偏移
    public Vector3 collisionOffset = Vector3.zero; // 碰撞盒偏移
    public Vector3 collisionScale = Vector3.one; // 碰撞盒大小
    public Vector3 carryOffset = Vector3.zero; // 携带时的位置偏移
    public Vector3 carryRotation = Vector3.zero; // 携带时的旋转偏移

    public float density = 1; // 密度
    public int useLength = 30; // 使用时间
    public int useTrigger = 12; // 使用触发时间

    public bool colliderEnabled = true; // 是否启用碰撞器
    public Vector3 defaultGroundRotation = Vector3.zero; // 默认地面旋转
    /// <summary>
    /// When non-empty, overrideModel returns this instead of the item name; every "_back" entry
    /// without one gets its source name here.
    /// </summary>
    public string modelOverride = string.Empty; // 模型覆盖

    public Color baseColor = new Color( 0.588f, 0.588f, 0.588f, 1); // 基础颜色
    public string useAnimation = string.Empty; // 使用动画

    public string idleAnimation = string.Empty; // 空闲动画

    public bool createRigidbody = true; // 是否创建刚体
    public bool createCollider = true; // 是否创建碰撞器
    public bool draggable = true; // 是否可拖拽

    // 随机创建相关
    public int creationCountLow = 1; // 一次性创建的最低数量
    public int creationCountHigh = 1; // 一次性创建的最高数量
    public Vector3 creationOffsetLow = Vector3.zero; // 创建的位置偏移下限
    public Vector3 creationOffsetHigh = Vector3.zero; // 创建的位置偏移上限

    public string material = string.Empty; // 材质
    public bool affectedByGravity = true; // 是否受重力影响

    public string carryHandle = "carryhandle"; // 携带手柄

    public float windModifier = 1; // 风力影响系数
    public bool constrainPosition = true; // 是否约束位置
    public bool constrainRotation = true; // 是否约束旋转
    public float driftMultiplier = 1; // 漂移系数
    public float craftingScreenScaleMultiplier = 1; // 制作界面缩放系数

    public static void init()
    {
        if (ItemProperties.initialised)
        {
            return; // 如果已经初始化，则直接返回
        }
        ItemMaterials.init(); // 初始化材质系统
            
		ItemProperties.disallowedFields["properties"] = true; // 标记禁止的字段

        // Set before the generators run, so any init call made while they run returns at once
        // instead of recursing.
        ItemProperties.initialised = true; // 标记为已初始化
        new ItemPropertiesGeneratorBlub().generate();
        new ItemPropertiesGeneratorForge().generate(); // 生成锻造属性
        new ItemPropertiesGeneratorWeapons().generate(); // 生成武器属性
        new ItemPropertiesGeneratorStorage().generate(); // 生成存储属性

        new ItemPropertiesGeneratorWorkbench().generate(); // 生成工作台属性
        new ItemPropertiesGeneratorRecipe().generate(); // 生成配方属性
        new ItemPropertiesGeneratorLevel().generate(); // 生成关卡属性
        new ItemPropertiesGeneratorTools().generate(); // 生成工具属性

        ItemProperties backCopy;
        // Values are copied first because the loop below adds keys, and changing a Dictionary
        // while enumerating it throws InvalidOperationException.
        var snapshot = new List<ItemProperties>(); // 创建临时列表
        foreach (var p in ItemProperties.defaults.Values)
        {
            snapshot.Add(p); // 将所有属性添加到列表中
        }

        Tools.clearDebugFile( "items" ); // 清除调试文件
        
        foreach (var p in snapshot)
        {
            Tools.writeStringToDebugFile( p.name + "\n" , "items" ); // 写入物品名称到调试文件
            // MemberwiseClone is shallow, so the copy shares the properties list, variations array
            // and wetness object with its source.
            backCopy = p.clone(); // 克隆属性
            backCopy.createInBackground = true; // 设置在背景中创建
            // Falls back to the source name so "crate_back" still loads the "crate" model through
            // overrideModel.
            backCopy.modelOverride = (backCopy.modelOverride!=string.Empty?backCopy.modelOverride:backCopy.name); // 设置模型覆盖
            backCopy.name = backCopy.name + "_back"; // 添加"_back"后缀
            ItemProperties.defaults[p.name + "_back"] = backCopy; // 添加到默认属性集合
        }
        // Taken again so the pass below also covers the new "_back" entries.
        snapshot = new List<ItemProperties>(); // 重置临时列表
        foreach (var p in ItemProperties.defaults.Values)
        {
            snapshot.Add(p); // 再次将所有属性添加到列表中
        }

        foreach (var p in snapshot)
        {
            var min = 0.5f;
            if (Tools.Vector3MinSize(p.collisionScale) < min) // 如果碰撞比例小于最小值
            {
            }

            // Each component is raised to at least 0.5 on its own: (0.2, 1, 0.3) becomes (0.5, 1,
            // 0.5).
            var scale = p.collisionScale;
            if (scale.x < min) { scale.x = min; }
            if (scale.y < min) { scale.y = min; }
            if (scale.z < min) { scale.z = min; }
            p.collisionScale = scale;

            // A single space passes this empty check without a warning and is then stored as
            // empty.
            if (p.displayName == string.Empty) // 如果显示名称为空
            {
                if( GameConfig.warnOnEmptyDisplayName ) // 如果配置要求警告
                    Debug.Log("警告：显示名为空：" + p.name); // 输出警告信息
            }
            else if (p.displayName == " ") // 如果显示名称为单个空格
            {
                p.displayName = string.Empty; // 将其设置为空字符串
            }

            if (p.material == string.Empty) // 如果材料属性为空
            {
                p.material = ItemMaterials.materialBasedOnProperties(p); // 根据属性获取材料
            }

            // A source and its "_back" copy share one list, so whichever is visited first gets
            // Flammable and the hasProperty check keeps the other from adding it again.
            if (p.material == "wood" && (!p.hasProperty("Flammable"))) // 如果材料是木头但没有可燃属性
            {
                p.properties.Add(new ItemPropertyFlammable()); // 添加可燃属性
            }

            if (p.material != string.Empty && (!ItemMaterials.validMaterial(p.material))) // 如果材料有效性检查失败
            {
                Debug.Log("无效材料：" + p.material); // 输出无效材料信息
            }
        }
    }

    /// <summary>
    /// With variations null, objs {a, b} and mult 2 the result is {a, b, a, b}; mult 0 or less adds
    /// nothing but still turns null into an empty array.
    /// </summary>
    public  void addVariations(string[] objs, int mult = 1)
    {
        if (this.variations == null)
        {
            this.variations = new string[0]; // 初始化变体数组
        }
        for (int i = 0; i < mult; ++i)
        {
            this.variations = ArrayTools.concat<string>(this.variations, objs); // 合并变体数组
        }
    }

    public ItemProperties clone()
    {
        return this.MemberwiseClone() as ItemProperties; // 克隆自身并返回
    }

    public void addProperty(ItemProperty property)
    {
        properties.Add(property); // 添加属性到属性列表
    }

    /// <summary>
    /// Removes every "(Clone)", then keeps the text between the first "[" and first "]":
    /// "Shelf[plank](Clone)" gives "plank".
    /// </summary>
    public static string getCanonicalName(string name)
    {
        name = name.Replace("(Clone)", string.Empty); // 移除"(Clone)"后缀
        if (name.IndexOf("[") != -1 && name.IndexOf("]") != -1) // 如果存在方括号
        {
            int begin = name.IndexOf("["); // 获取左方括号位置
            int end = name.IndexOf("]"); // 获取右方括号位置
            name = name.Substring(begin + 1, end - begin - 1); // 提取方括号内的部分
        }

        return name;
    }

    /// <summary>
    /// getProperties runs first, so init happens before defaults["empty"] is indexed; unknown names
    /// and "empty" itself both give false.
    /// </summary>
    public static bool hasProperties(string name)
    {
        return (!(ItemProperties.getProperties(name) == ItemProperties.defaults["empty"])); // 检查是否有属性定义
    }

    /// <summary>
    /// Unknown names all get the same "empty" instance, so changing its fields affects every such
    /// lookup.
    /// </summary>
    public static ItemProperties getProperties(string name)
    {
        ItemProperties.init(); // 确保已初始化
        name = ItemProperties.getCanonicalName(name); // 获取标准名称
        if (ItemProperties.defaults.ContainsKey(name)) // 如果定义集合中包含该名称
        {
            return ItemProperties.defaults[name]; // 返回对应的属性定义
        }
        return ItemProperties.defaults["empty"]; // 否则返回空属性定义
    }
    
    /// <summary>
    /// Unlike getProperties, an unknown name yields collisionMethodBox here, not the "empty"
    /// entry's method.
    /// </summary>
    public static int getCollisionMode(string name)
    {
        ItemProperties.init(); // 确保已初始化
        name = ItemProperties.getCanonicalName(name);
        if (ItemProperties.defaults.ContainsKey(name))
        {
            var ip = ItemProperties.defaults[name];
            return ip.collisionMethod; // 返回碰撞方式
        }
        return ItemProperties.collisionMethodBox;
    }

    /// <summary>
    /// Leaves scale, rigidbody and definition alone. Wetness is removed even for unknown names;
    /// each default property replaces any same-typed one with a fresh clone, and other properties
    /// stay.
    /// </summary>
    public static void reApplyProperties(Item i)
    {
        ItemProperties.init(); // 确保已初始化
        if (i.hasProperty("Wetness")) // 如果有湿度属性
        {
            i.removeProperty(i.getProperty("Wetness")); // 移除湿度属性
        }

        var name = ItemProperties.getCanonicalName(i.definition.name);
        if (ItemProperties.defaults.ContainsKey(name))
        {
            var ip = ItemProperties.defaults[name];

            foreach (var p in ip.properties)
            {
                var propertyCopy = p.clone(); // 克隆属性

                if (i.hasProperty(p.getTypeName()))
                {
                    i.removeProperty(i.getProperty(p.getTypeName())); // 移除现有属性
                }
                i.addProperty(propertyCopy); // 添加克隆的属性
            }
        }
    }

    public static void applyProperties(Item i, string name)
    {
        ItemProperties.init(); // 确保已初始化
        if (i.hasProperty("Wetness")) // 如果有湿度属性
        {
            i.removeProperty(i.getProperty("Wetness")); // 移除湿度属性
        }

        name = ItemProperties.getCanonicalName(name);
        if (ItemProperties.defaults.ContainsKey(name))
        {
            var ip = ItemProperties.defaults[name];
            // Example: a drawn scale of (1.5, 1.5, 1.5) with scaleMultiplier 2 gives localScale
            // (3, 3, 3) and mass about 2.6 times ip.mass.
            var scaleVariation = Tools.randomBetweenVectors(ip.scaleVariationLow, ip.scaleVariationHigh);
            i.gameObject.transform.localScale = scaleVariation * ip.scaleMultiplier;
            if (i.gameObject.rigidbody != null)
            {
                i.gameObject.rigidbody.drag = ip.friction; // 设置阻力
                i.gameObject.rigidbody.angularDrag = ip.angularFriction; // 设置角阻力
                i.gameObject.rigidbody.mass = ip.mass * scaleVariation.magnitude; // 设置质量
            }


            // Nothing from the previous definition carries over; the properties list is then
            // replaced so the definition never holds the defaults' own list.
            i.definition = new ItemDefinition(); // 重置物品定义

            CopyFields.copyFrom(ip, i.definition); // 复制字段值

            i.definition.properties = new List<ItemProperty>(); // 初始化属性列表

            foreach (var p in ip.properties)
            {
                foreach (var otherProperty in ip.properties)
                {

                    // Each ordered pair is checked, so one duplicate pair is logged twice; it only
                    // logs and removes neither.
                    if ((!object.ReferenceEquals(p, otherProperty)) && (p.GetType().Name == otherProperty.GetType().Name) && (!p.allowPropertyStacking())) // 检查属性是否重复且不允许堆叠
                    {
                        Debug.Log("错误:堆叠属性：" + p.getTypeName() + "开启" + i.definition.name); // 输出堆叠错误信息
                    }
                }
            }

            foreach (var p in ip.properties)
            {
                // Each item gets its own clone, so the default instances are never attached to an
                // item.
                var propertyCopy = p.clone(); // 克隆属性

                if (i.hasProperty(p.getTypeName()))
                {
                    i.removeProperty(i.getProperty(p.getTypeName())); // 移除现有属性
                }
                i.addProperty(propertyCopy); // 添加克隆的属性
            }

            // Only disables; colliderEnabled true leaves the collider's state as it is.
            if (!ip.colliderEnabled)
            {
                i.collider.enabled = false; // 禁用碰撞器
            }

            i.definition.scale = i.gameObject.transform.localScale; // 更新定义中的缩放值
        }
        else if (i.transform.parent == null)
        {
            Debug.Log("默认定义为空：" + name); // 如果没有父级且找不到默认定义则输出日志
        }
    }

    /// <summary>
    /// getProperties canonicalises min, so "crate(Clone)" resolves to the crate entry's override.
    /// </summary>
    public static string overrideModel(string min)
    {
        if (ItemProperties.getProperties(min) != null)
        {
            var properties = ItemProperties.getProperties(min);

            if (properties.modelOverride != string.Empty)
            {
                return properties.modelOverride; // 如果有模型覆盖则返回它
            }
        }

        return min;
    }

    /// <summary>
    /// getProperties falls back to "empty" rather than null, so an unknown name returns that
    /// entry's createCollider value.
    /// </summary>
    public static bool shouldCreateCollider(string name)
    {
        name = ItemProperties.getCanonicalName(name);
        if (ItemProperties.getProperties(name) != null)
        {
            return ItemProperties.getProperties(name).createCollider; // 返回是否创建碰撞器的属性值
        }

        return true;
    }

    public static bool shouldCreateRigidbody(string name)
    {
        name = ItemProperties.getCanonicalName(name);
        if (ItemProperties.getProperties(name) != null)
        {
            return ItemProperties.getProperties(name).createRigidbody; // 返回是否创建刚体的属性值
        }

        return true;
    }

    /// <summary>
    /// Returns the first property whose getTypeName equals "ItemProperty" plus the short name, so
    /// "Flammable" matches "ItemPropertyFlammable"; null if none does.
    /// </summary>
    public ItemProperty getProperty(string propertyName)
    {
        foreach (var p in this.properties)
        {
            if (p.getTypeName() == "ItemProperty" + propertyName) // 检查属性名是否匹配
            {
                return p; // 返回找到的属性
            }
        }

        return null; // 如果未找到返回null
    }

    public bool hasProperty(string propertyName)
    {
        return (this.getProperty(propertyName) != null); // 检查是否存在指定名称的属性
    }
}
