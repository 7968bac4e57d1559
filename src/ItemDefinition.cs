using UnityEngine;
using System.Collections.Generic;

// 物品定义类，用于定义游戏中物品的各种属性和特征
public class ItemDefinition
{
    public string name = "empty"; // 物品名称
    public Vector3 position = Vector3.zero; // 物品位置
    public Quaternion rotation = Quaternion.identity; // 物品旋转
    public Vector3 scale = Vector3.one; // 物品缩放

    // 物品显示相关属性
    public string displayName = string.Empty; // 物品显示名称
    public string displayDescription = string.Empty; // 物品显示描述
    public float zdepth = 10; // 物品深度

    // 物品物理相关属性
    public int layer = 0; // 物品所在物理层
    public bool dragUsingPhysics = false; // 是否使用物理拖拽
    public Vector3 dragPhysicsMax = Vector3.zero; // 物理拖拽最大值
    public float dragPhysicsForce = 1; // 物理拖拽力度
    public bool ignoreAllCollisions = false; // 是否忽略所有碰撞
    public bool ignoreCollisionWithPlayer = true; // 是否忽略与玩家碰撞
    public bool kinematic = false; // 是否为运动学物体
    public int glow = 0; // 发光强度
    public float mass = 1; // 质量

    // 携带相关属性
    public int carryMode = 0; // 携带模式(右手/左手/背部/前方/无)
    public float carrySpeed = 1; // 携带时的移动速度
    public Vector3 carryOffset = Vector3.zero; // 携带时的位置偏移
    public Vector3 carryRotation = Vector3.zero; // 携带时的旋转偏移
    public bool carryExclusive = false; // 是否为独占式携带
    public bool kinematicUntilDragged = false; // 是否在被拖拽前保持运动学状态

    // 碰撞相关属性
    public Vector3 collisionOffset = Vector3.zero; // 碰撞盒偏移
    public Vector3 collisionScale = Vector3.one; // 碰撞盒缩放
    public ColliderDefinition colliderDefinition; // 碰撞器定义
    /// <summary>
    /// These defaults matter only for fields that CopyFields does not fill from ItemProperties.
    /// Note that ItemProperties uses 12 for useTrigger.
    /// </summary>
    public int useLength = 30; // 使用时间
    public int useTrigger = 15; // 使用触发时间
    public bool mouseLook = false; // 是否朝向鼠标
    public bool faceMouse = false; // 是否面向鼠标
    public bool randomRotation = false; // 是否随机旋转
    public bool createInBackground = false; // 是否在背景中创建
    public float drag = 1; // 阻力
    public bool ignoreMouse = false; // 是否忽略鼠标
    public float density = 1; // 密度
    public bool solidInCraftingScreen = false; // 在制作界面是否为实体
    public bool colliderEnabled = true; // 是否启用碰撞器
    public Vector3 defaultGroundRotation = Vector3.zero; // 默认地面旋转

    // 物品标识相关
    public string id = Tools.getUniqueIdentifier(); // 物品唯一ID
    /// <summary>
    /// This is the same default grey as ItemProperties.baseColor.
    /// </summary>
    public Color baseColor = new Color( 0.588f, 0.588f, 0.588f, 1); // 基础颜色

    // 动画效果
    public string useAnimation = string.Empty; // 使用动画
    public string idleAnimation = string.Empty; // 空闲动画
    public Vector3 idleRotation = Vector3.zero; // 空闲时的旋转
    public bool createRigidbody = true; // 是否创建刚体
    public bool draggable = true; // 是否可拖拽
    public string material = "default"; // 材质
    public bool affectedByGravity = true; // 是否受重力影响
    public bool metaObject = false; // 是否为元对象
    public bool repeatUse = false; // 是否可重复使用

    // 音效相关
    public string impactSound = string.Empty; // 碰撞音效
    public string dragSound = string.Empty; // 拖拽音效
    public string startDragSound = string.Empty; // 开始拖拽音效
    public string destroySound = string.Empty; // 销毁音效
    public string ambientSound = string.Empty; // 环境音效
    public string pickupSound = string.Empty; // 拾取音效
    public string hitSound = string.Empty; // 受击音效
    public string breakSound = string.Empty; // 破坏音效
    public string pullOutSound = string.Empty; // 拔出音效

    // 属性和其他设置
    public List<ItemProperty> properties = new List<ItemProperty>(); // 物品属性列表
    public string carryHandle = string.Empty; // 携带手柄
    public string parentModelForLoading = string.Empty; // 加载时的父模型
    public ItemHeirachyDefinition heirachy = new ItemHeirachyDefinition(); // 物品层级定义
    public float windModifier = 1; // 风力影响系数
    public bool constrainPosition = true; // 是否约束位置
    public bool constrainRotation = true; // 是否约束旋转
    public float driftMultiplier = 1; // 漂移系数
    public float craftingScreenScaleMultiplier = 1; // 制作界面缩放系数
    public bool shouldFloatInWater = true; // 是否应该浮在水面上
    public float craftingScreenDepth = 10; // 制作界面中的深度

    // 携带方式常量，参见ItemDefinition.carryMode
    public static int carryModeRightHand = 0; // 右手携带
    public static int carryModeLeftHand = 1; // 左手携带
    public static int carryModeBack = 2; // 背部携带
    public static int carryModeFront = 3; // 前方携带
    public static int carryModeNone = 4; // 无法携带

    // 修正物品定义，主要用于处理名称迁移
    public void fixDefinition()
    {
        // The name is migrated before lookups so that old names still resolve through
        // getCanonicalName and defaults.
        name = ItemNameMigration.migrateName(name); // 迁移物品名称
    }
}
