using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belravel.Atf;
using Belravel.Atf.Applications;
using Belravel.Atf.Controls.PropertyEditing;
using Belravel.Atf.Rendering;
using Belravel.Atf.Rendering.Dom;
using Belravel.Atf.VectorMath;

using Pridaren.Controls;
using Pridaren.Dom;
using Pridaren.Dom.Editors;
using Pridaren.Dom.Rendering;
using Pridaren.Games.Editors;
using Pridaren.Games.Viewers;

namespace Home.Scene.Interfaces
{
	/// <summary>
	/// This class provides a niave Name/Transform/Renderable node interface onto a DOM object</summary>
	public class GameObject : DomObjectInterface,
		IGameObject,
		IRenderableParent,
		IRenderableNode,
		IBoundable,
		IVisible,
		IHierarchical,
		IListable,
		ILockable,
		ISlotHandler,
		IInstantiable,
		INameable,
		IDomObjectInterface,
		IExportable,
		ILockableAxis
	{
		/// <summary>
		/// Each axis starts with no locked transform types. LockAxis and UnlockAxis change bits in
		/// place, so all three keys must exist before those calls or the indexer throws.
		/// </summary>
		private Dictionary<Axis, TransformType> m_lockedAxis = new Dictionary<Axis, TransformType>()
			{
{ Axis.X, TransformType.None },
{ Axis.Y, TransformType.None },
{ Axis.Z, TransformType.None },
			};

		protected override void OnAfterAttach()
		{
			// Makes sure the translate, rotate, scale and pivot children exist as soon as the
			// object is attached, so their getters find a node to read.
			InternalObject.GetOrCreateChild(TranslateElement);
			InternalObject.GetOrCreateChild(RotateElement);
			InternalObject.GetOrCreateChild(ScaleElement);

			InternalObject.GetOrCreateChild(ScalePivotElement);
			InternalObject.GetOrCreateChild(RotatePivotElement);
			InternalObject.GetOrCreateChild(RotatePivotTranslateElement);
		}

		#region INameable Interface

		/// <summary>
		/// Returns or sets the name of the object</summary>
		public string Name
		{
			get
			{
				return InternalObject.GetAttribute(NameAttribute) as string;
			}
			set
			{
				// Null or empty names are refused with a localised transaction exception, so the
				// DOM never holds an object with no name.
				if (string.IsNullOrEmpty(value))
				{
					throw new InvalidTransactionException(ApplicationLocalisation.Localisation.GetPhrase("Invalid Object name", ApplicationLocalisation.Localisation.CurrentLanguage, "en-US"));
				}

				InternalObject.SetAttribute(NameAttribute, value);
			}
		}
		#endregion
		#region IGameObject Interface

		/// <summary>
		/// Bind the transforms that are on this object, which is those returned by the 
		/// Transform, Translation, Rotation, Scale, RotatePivot and RotatePivotTranslation.</summary>
		/// <param name="constraint">List to add DomObjects onto</param>		
		public void BindTransform(IList<DomObject> constraint)
		{
			if (TransformObject != null)
				constraint.Add(TransformObject);
		}

		public void BindTranslation(IList<DomObject> constraint)
		{
			if (TranslationObject != null)
				constraint.Add(TranslationObject);
		}

		public void BindRotation(IList<DomObject> constraint)
		{
			if (RotationObject != null)
				constraint.Add(RotationObject);
		}

		public void BindScale(IList<DomObject> constraint)
		{
			if (ScaleObject != null)
				constraint.Add(ScaleObject);
		}

		public void BindRotatePivot(IList<DomObject> constraint)
		{
			if (RotatePivotObject != null)
			{
				constraint.Add(RotatePivotObject);
			}
		}

		public void BindRotatePivotTranslation(IList<DomObject> constraint)
		{
			if (RotatePivotTranslationObject != null)
			{
				constraint.Add(RotatePivotTranslationObject);
			}
		}

		public void BindScalePivot(IList<DomObject> constraint)
		{
			if (ScalePivotObject != null)
			{
				constraint.Add(ScalePivotObject);
			}
		}
		public void BindScalePivotTranslation(IList<DomObject> constraint)
		{
		}

		/// <remarks>
		/// Pro-tip: child object refs (IDomObjectReference) are direct references, while parent references (like link) should be null for this property</remarks>
		public IEnumerable<IDomObjectReference> ObjectRefs
		{
			get
			{
				List<IDomObjectReference> references = new List<IDomObjectReference>();
				List<DomObject> refs = GetObjectRefs();
				foreach (DomObject domObject in refs)
				{
					references.Add(domObject.CreateInterface<IDomObjectReference>());
				}
				return references;
			}
		}

		public IList<IConstraint> Constraints
		{
			get { return GetChildren<IConstraint>(ConstraintsElement); }
		}
		#endregion

		#region IRenderableParent interface

		public bool IsRenderableChild(DomObject child)
		{
			// Anything that is not an object reference can always render. A reference renders only
			// if its parent type lists that element in the render allow-list.
			IDomObjectReference domObjectRef = child.CreateInterface<IDomObjectReference>();

			if (domObjectRef == null)
				return true;

			// else
			List<DomMetaElement> children;

			// A parent type missing from the allow-list means PopulateRenderableAssetInfo has not
			// been run for that type, and its references are then treated as not renderable.
			if (s_objectRefInfo.TryGetValue(child.Parent.Type, out children))
				return children.Contains(child.MetaElement);
			else
				return false;
		}
		#endregion

		#region IRenderableNode interface

		/// <summary>
		/// Gets or sets the transform from model local space to the parent's coordinate system</summary>
		public Matrix4F Transform
		{
			get
			{
				// With no transform node, a new Matrix4F is returned as the transform.
				Matrix4F m = new Matrix4F();
				DomObject transformObject = TransformObject;

				if (transformObject != null)
				{
					float[] elements = transformObject.Value as float[];
					m.Set(elements);
				}
				return m;
			}
			set
			{
				DomObject transformObject = TransformObject;
				if (transformObject == null)
				{
					transformObject = InternalObject.CreateChild(TransformElement);
					InternalObject.AddChild(TransformElement, transformObject);
				}
				
				// The matrix is copied into a fresh 16-float array, so the stored value does not
				// share storage with the caller's matrix.
				float[] transformData = new float[16];
				value.CopyTo(transformData, 0);
				transformObject.Value = transformData;
			}
		}

		/// <summary>
		/// Gets the transform node. Returns null if no transform node exists. (Doesn't get created if necessary.)
		/// </summary>
		private DomObject TransformObject { get { return InternalObject.GetChild(TransformElement); } }

		/// <summary>
		/// Gets the translationObject node, e.g. in Maya, the (tx, ty, tz) channel on the "translate" node.
		/// Returns null if no TranslationObject node exists. (Doesn't get created if necessary.)
		/// </summary>
		private DomObject TranslationObject { get { return InternalObject.GetChild(TranslateElement); } }

		/// <summary>
		/// Gets the rotationObject node, e.g. in Maya, the (rx, ry, rz) channel on the "rotate" node.
		/// Returns null if no RotationObject node exists. (Doesn't get created if necessary.)
		/// </summary>
		private DomObject RotationObject { get { return InternalObject.GetChild(RotateElement); } }

		/// <summary>
		/// Gets the scaleObject node, e.g. in Maya, the (sx, sy, sz) channel on the "scale" node.
		/// Returns null if no ScaleObject node exists. (Doesn't get created if necessary.)
		/// </summary>
		private DomObject ScaleObject { get { return InternalObject.GetChild(ScaleElement); } }

		/// <summary>
		/// Gets or sets the translation of the object</summary>
		public Vec3F Translation
		{
			get { return DomObjectUtil.GetVector(TranslationObject); }
			set 
			{
				// A set is dropped without notice when the transformation type does not allow
				// translation. Scale and the pivot setters have no such check.
				if ((m_transformType & TransformationTypes.Translation) == 0)
					return;

				DomObject translateObject = TranslationObject;
				if (translateObject == null)
				{
					translateObject = InternalObject.GetOrCreateChild(TranslateElement);
				}

				DomObjectUtil.SetVector(translateObject, value);
			}
		}

		/// <summary>
		/// Gets or sets the rotation euler angles in degrees, x-y-z applied in that order</summary>
		public Vec3F Rotation
		{
			get { return DomObjectUtil.GetVector(RotationObject); }
			set 
			{
				if ((m_transformType & TransformationTypes.Rotation) == 0)
					return;

				DomObject rotateObject = RotationObject;
				if (rotateObject == null)
				{
					rotateObject = InternalObject.GetOrCreateChild(RotateElement);
				}

				DomObjectUtil.SetVector(rotateObject, value);
			}
		}

		/// <summary>
		/// Gets or sets the scale of the object</summary>
		public Vec3F Scale
		{
			get
			{
				// A missing scale node reads as (1,1,1), the identity. Other missing vectors read
				// through GetVector on a null node.
				Vec3F result = new Vec3F(1, 1, 1);
				DomObject scaleObject = ScaleObject;
				if (scaleObject != null)
				{
					result = DomObjectUtil.GetVector(scaleObject);
				}
				return result;
			}
			set
			{
				DomObject scaleObject = ScaleObject;
				if (scaleObject == null)
				{
					scaleObject = InternalObject.GetOrCreateChild(ScaleElement);
				}

				DomObjectUtil.SetVector(scaleObject, value);
			}
		}
	
		/// <summary>
		/// Gets or sets the scale pivot of the object</summary>
		public Vec3F ScalePivot 
		{
			get
			{
				return DomObjectUtil.GetVector(ScalePivotObject);
			}
			set
			{
				DomObject scalePivotObject = ScalePivotObject;
				
				if (scalePivotObject == null)
				{
					scalePivotObject = InternalObject.GetOrCreateChild(ScalePivotElement);
				}
				
				DomObjectUtil.SetVector(scalePivotObject, value);
			} 
		}
		public DomObject ScalePivotObject { get { return InternalObject.GetChild(ScalePivotElement); } }

		public Vec3F ScalePivotTranslation
		{
			get { return new Vec3F(); }
			set { }
		}
		public DomObject ScalePivotTranslationObject { get { return null; } }

		/// <summary>
		/// Gets or sets the rotation pivot of the object</summary>
		public Vec3F RotatePivot
		{
			get
			{
				return DomObjectUtil.GetVector(RotatePivotObject);
			}
			set 
			{
				DomObject rotatePivotObject = RotatePivotObject;
				if (rotatePivotObject == null)
				{
					rotatePivotObject = InternalObject.GetOrCreateChild(RotatePivotElement);
				}

				DomObjectUtil.SetVector(rotatePivotObject, value);
			}
		}
		public DomObject RotatePivotObject { get { return InternalObject.GetChild(RotatePivotElement); } }

		/// <summary>
		/// Gets or sets the rotation pivot translation of the object</summary>
		public Vec3F RotatePivotTranslation 
		{
			get
			{
				return DomObjectUtil.GetVector(RotatePivotTranslationObject);
			}
			set 
			{
				DomObject rotatePivotTranslationObject = RotatePivotTranslationObject;

				if (rotatePivotTranslationObject == null)
				{
					rotatePivotTranslationObject = InternalObject.GetOrCreateChild(RotatePivotTranslateElement);
				}

				DomObjectUtil.SetVector(rotatePivotTranslationObject, value);
			} 
		}
		public DomObject RotatePivotTranslationObject { get { return InternalObject.GetChild(RotatePivotTranslateElement); } }

		/// <summary>
		/// Gets or sets the object transformation type to one of those in RenderingConstants.TransformationTypes</summary>
		public TransformationTypes TransformationType
		{
			get { return m_transformType; }
			set { m_transformType = value; }
		}
		private TransformationTypes m_transformType = TransformationTypes.All;
		#endregion

		#region IBoundable interface

		/// <summary>
		/// Gets the bounding box calculated as the union of the child GameObjects defined
		/// in the object reference attributes of this object</summary>
		public virtual Box CalculateBoundingBox()
		{
			Box box = new Box();

			// The guard is static and shared by every GameObject. While any object is inside the
			// fallback block below, each nested call returns an empty box at once, which stops
			// endless recursion between interfaces on one object.
			if (!m_reentryGuard.CanEnter)
				return box;

			// calculate BB around children
			foreach (IBoundable boundable in BoundableChildren)
			{
				// A child with no stored box gets one computed and written back, so later calls
				// reuse it rather than computing it again.
				if (boundable.BoundingBox == null)
				{
					boundable.BoundingBox = boundable.CalculateBoundingBox();
				}
				box.Extend(boundable.BoundingBox);
			}

			bool result = ExtendByWidthAndHeight(box);
			if (!result)
				result = ExtendByHeightAndRadius(box);
			if (!result)
				result = ExtendByRadius(box);
			if (!result)
				result = ExtendByWidth(box);

			// transform the bounding box into model space
			box.Transform(Transform);

			if (box.IsEmpty)
			{
				// attempt to find some other means to calculate the bounding box for this object
				using (m_reentryGuard.EnterAndExit())
				{
					foreach (IBoundable bbox in InternalObject.CreateInterfaces<IBoundable>())
					{
						// Interfaces of this type or a base of it are skipped, so the fallback
						// never calls back into this same calculation.
						if (!bbox.GetType().IsAssignableFrom(GetType()))
						{
							box = bbox.CalculateBoundingBox();
							if (!box.IsEmpty)
								break;
						}
					}
				}
			}
			return box;
		}

		public virtual Box BoundingBox
		{
			get
			{
				DomObject boundingBoxObject = InternalObject.GetChild(BoundingBoxElement);

				if (boundingBoxObject != null)
				{
					return DomObjectUtil.GetBox(boundingBoxObject);
				}
				return null;
			}
			set
			{
				DomObject boundingBoxObject = InternalObject.GetOrCreateChild(BoundingBoxElement);
				DomObjectUtil.SetBox(boundingBoxObject, value);
			}
		}

		public void BindBoundingBox(IList<DomObject> constraints)
		{
			DomObject domObject = InternalObject.GetOrCreateChild(BoundingBoxElement);
			constraints.Add(domObject);
		}
		public void UnbindBoundingBox(IList<DomObject> constraints)
		{
			// GetOrCreateChild is used here as well, so unbinding can create the bounding box node
			// as a side effect.
			DomObject domObject = InternalObject.GetOrCreateChild(BoundingBoxElement);
			constraints.Remove(domObject);
		}

		/// <summary>
		/// Binds the DOM objects that provide input data to the CalculateBoundingBox() function</summary>
		public void BindInputDataSet(IList<DomObject> constraint)
		{
			// A default transform node is created first, so the constraint list never gets a null
			// entry and always tracks the transform.
			if (TransformObject == null)
			{
				Transform = new Matrix4F();
			}

			constraint.Add(TransformObject);

			foreach (IBoundable boundable in BoundableChildren)
			{
				boundable.BindBoundingBox(constraint);
			}
		}
		#endregion

		#region IHierarchical Interface	

		public override IEnumerable<DomObject> GetChildren()
		{
			List<DomObject> children = new List<DomObject>();
			children.AddRange(GetObjectRefs());
			children.AddRange(InternalObject.GetChildren(ConstraintsElement));
			return children;
		}
		#endregion

		#region IVisible Interface

		/// <summary>
		/// Gets or sets whether object is visible</summary>
		public bool Visible
		{
			get { return (bool)InternalObject.GetAttribute(VisibilityAttribute); }
			set { InternalObject.SetAttribute(VisibilityAttribute, value); }
		}
		#endregion

		#region ILockable Interface
		public bool IsLocked
		{
			get { return (bool)InternalObject.GetAttribute(LockedAttribute); }
			set { InternalObject.SetAttribute(LockedAttribute, value); }
		}

		public DomMetaAttribute LockedAttribute { get { return _LockedAttribute; } }
		#endregion

		#region IListable Interface
		public void GetInfo(ItemInfo info)
		{
			if (IsLocked)
				info.StateImageIndex = info.ImageList.Images.IndexOfKey(Pridaren.Dom.Resources.LockIndicatorImage);
		}
		#endregion

		#region ISlotHandler Interface
		public virtual IEnumerable<ObjectSlot> GetSlots()
		{
			List<ObjectSlot> slots = new List<ObjectSlot>();
			DomMetaElement[] children = InternalObject.Type.Children;
			foreach (DomMetaElement child in children)
			{
				// A slot is offered only for reference element types that still have room below
				// their MaxOccurs.
				if (ObjectRef.Type.IsAssignableFrom(child.Type) &&
					(InternalObject.GetChildren(child).Count < child.MaxOccurs ))
					slots.Add(new ObjectSlot(InternalObject, child));
			}
			return slots;
		}

		public virtual bool CanAddSlot(ObjectSlot slot, DomObject domObject)
		{
			return slot.CanAdd(domObject);
		}

		public virtual void AddSlot(ObjectSlot slot, DomObject domObject)
		{
			slot.Add(domObject);
		}

		public virtual bool CanReplace(IDomObjectReference reference, DomObject domObject)
		{
			return reference.CanReference(domObject);
		}
		public virtual void Replace(IDomObjectReference reference, DomObject domObject)
		{
			// The slot is taken from the old reference before that reference is removed, so the
			// new object goes into the same element.
			ObjectSlot slot = new ObjectSlot(((IDomObjectInterface)reference).InternalObject);
			InternalObject.RemoveChild(((IDomObjectInterface)reference).InternalObject);
			slot.Add(domObject);
		}
		#endregion

		#region IExportable interface

		/// <summary>
		/// Gets or sets whether the object is exported</summary>
		public bool IsExported
		{
			get
			{
				object value = InternalObject.GetAttribute(ExportAttribute);

				return bool.Parse(value.ToString());
			}
			// Toggles through the opposite value when the flag already holds the requested one, so
			// the attribute always changes and OnAttributeChanged runs again to push the value to
			// every exportable child. Without this, setting an unchanged value would leave
			// children out of step.
			set 
			{
				if (IsExported == value)
				{
					InternalObject.SetAttribute(ExportAttribute, !value); // force off, so next call turns on the children
				}

				InternalObject.SetAttribute(ExportAttribute, value); // chain it
			}
		}
		#endregion

		#region LockableAxis interface

		/// <summary>
		/// Locks a single axis on an object from receiving transformations</summary>
		public void LockAxis(Axis axis, TransformType transformType) { m_lockedAxis[axis] |= transformType; }

		/// <summary>
		/// Unlocks a single axis on an object from receiving transformations</summary>
		public void UnlockAxis(Axis axis, TransformType transformType) { m_lockedAxis[axis] &= ~transformType; }

		/// <summary>
		/// Determines whether an object is locked or unlocked from receiving transformations about a particular axis.</summary>
		/// <returns>True[locked] or False[unlocked]</returns>
		public bool IsAxisLocked(Axis axis, TransformType transformType) { return (m_lockedAxis[axis] & transformType) == transformType; }
		#endregion


		public static Vec3F GetCentre(IRenderableNode node)
		{
			// Takes the stored box back out of model space into local space and returns the
			// midpoint. For example min (0,0,0) and max (2,4,6) give (1,2,3). A node with no
			// stored box makes Transform throw on null.
			Matrix4F matrixinverse = new Matrix4F();
			matrixinverse.Invert(node.Transform);
			Box box = ((IBoundable)node).BoundingBox;
			box.Transform(matrixinverse);
			Vec3F centre = (box.Min + box.Max) * 0.5f;
			return centre;
		}

		/// <summary>
		/// Populates the DOM meta element allow-list for renderable object references
		/// for the specified DOM complex type</summary>
		public static void PopulateRenderableAssetInfo(DomComplexType type)
		{
			List<DomMetaElement> children;

			// Each type is filled only once. Later calls for the same type keep the first list,
			// even if the annotations have since changed.
			if (!s_objectRefInfo.TryGetValue(type, out children))
			{
				children = new List<DomMetaElement>();
				s_objectRefInfo[type] = children;

				// lookup elements and check for object reference render allowances
				foreach (System.Xml.XmlNode annotation in type.Annotation)
				{
					if (annotation.Name == "pridaren.games.editors.element")
					{
						System.Xml.XmlAttribute renderAttribute = annotation.Attributes["render"];

						// Only elements whose "render" annotation is present and not "false" go
						// into the list. A missing attribute leaves the element out.
						if (renderAttribute != null &&
							renderAttribute.Value != "false")
						{
							System.Xml.XmlAttribute nameAttribute = annotation.Attributes["name"];

							if (nameAttribute != null)
							{
								DomMetaElement child = type.GetChild(nameAttribute.Value);

								if (child != null)
									children.Add(child);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the object references on this object</summary>
		protected virtual List<DomObject> GetObjectRefs()
		{			
			List<DomObject> children = new List<DomObject>();
			foreach (DomMetaElement metaChild in InternalObject.Type.Children)
			{
				if (ObjectRef.Type.IsAssignableFrom(metaChild.Type))
				{
					IList<DomObject> celebs = InternalObject.GetChildren(metaChild);
					foreach (DomObject domObject in celebs)
					{
						IDomObjectReference objRef = domObject.CreateInterface<IDomObjectReference>();
						if (objRef != null)
						{
							children.Add(domObject);
						}
					}
				}
			}
			return children;
		}


		/// <summary>
		/// A change to the export attribute is passed down to each direct child that offers
		/// IExportable. Each child's own IsExported setter repeats this, so the value reaches the
		/// whole subtree one level at a time.
		/// </summary>
		protected override void OnAttributeChanged(AttributeEventArgs e)
		{
			if (e.MetaAttribute.Name == ExportAttribute.Name)
			{
				// The new value is parsed from its string form, so both a bool and the text "true"
				// or "false" are accepted. Any other value makes bool.Parse throw.
				bool exportValue = bool.Parse(e.NewValue.ToString());
				foreach (DomObject child in InternalObject.Children)
				{
					IExportable exportable = child.CreateInterface<IExportable>();

					if (exportable != null)
					{
						exportable.IsExported = exportValue;
					}
				}
			}
			base.OnAttributeChanged(e);
		}

		#region Type data section

		/// <summary>
		/// The complex type of components which inherit from gap</summary>
		[DomComplexType("gameObjectType", "gap", Mandatory = true)]
		public static DomComplexType Type;

		/// <summary>
		/// The name attribute of gap components</summary>
		[DomMetaAttribute("name", "gameObjectType", "gap")]
		public static DomMetaAttribute NameAttribute;

		/// <summary>
		/// The visible attribute of gap components</summary>
		[DomMetaAttribute("visible", "gameObjectType", "gap")]
		public static DomMetaAttribute VisibilityAttribute;

		/// <summary>
		/// Export attribute</summary>
		[DomMetaAttribute("export", "gameObjectType", "gap")]
		public static DomMetaAttribute ExportAttribute;

		/// <summary>
		/// Locked attribute definition</summary>
		[DomMetaAttribute("locked", "gameObjectType", "gap")]
		public static DomMetaAttribute _LockedAttribute;

		/// <summary>
		/// The transform element of gap components</summary>
		[DomMetaElement("transform", "gameObjectType", "gap")]
		public static DomMetaElement TransformElement;

		/// <summary>
		/// The translate element of gap components</summary>
		[DomMetaElement("translate", "gameObjectType", "gap")]
		public static DomMetaElement TranslateElement;

		/// <summary>
		/// The rotate element of gap components</summary>
		[DomMetaElement("rotate", "gameObjectType", "gap")]
		public static DomMetaElement RotateElement;

		/// <summary>
		/// The scale element of gap components</summary>
		[DomMetaElement("scale", "gameObjectType", "gap")]
		public static DomMetaElement ScaleElement;

		/// <summary>
		/// The rotate pivot element of gap components</summary>
		[DomMetaElement("rotatePivot", "gameObjectType", "gap")]
		public static DomMetaElement RotatePivotElement;

		/// <summary>
		/// The rotate pivot translate element of gap components</summary>
		[DomMetaElement("rotatePivotTranslate", "gameObjectType", "gap")]
		public static DomMetaElement RotatePivotTranslateElement;

		/// <summary>
		/// The scale pivot element of gap components</summary>
		[DomMetaElement("scalePivot", "gameObjectType", "gap")]
		public static DomMetaElement ScalePivotElement;

		/// <summary>
		/// The BoundingBox element of an object</summary>
		[DomMetaElement("boundingBox", "gameObjectType", "gap")]
		public static DomMetaElement BoundingBoxElement;

		/// <summary>
		/// The constraints element of gap components</summary>
		[DomMetaElement("constraints", "gameObjectType", "gap")]
		public static DomMetaElement ConstraintsElement;
		#endregion

		#region Internal Members

		/// <summary>
		/// Gets a centrally allocated list of the BoundableChildren on the object</summary>
		private IEnumerable<IBoundable> BoundableChildren
		{
			get
			{
				List<IBoundable> boundables = new List<IBoundable>();
				List<DomObject> refs = GetObjectRefs();
				foreach (DomObject domObject in refs)
				{
					if (IsRenderableChild(domObject))
					{
						FindBoundables(domObject, boundables);
					}
				}

				// Other IHierarchical interfaces on the same DOM object add their children's
				// boundables too. This instance is skipped so its own references are not counted
				// twice.
				IHierarchical parent = (IHierarchical)this;
				IEnumerable<IHierarchical> children = DomInterfaceRegistry.CreateInterfaces<IHierarchical>(InternalObject);
				foreach (IHierarchical child in children)
				{
					if (child != parent)
					{
						IEnumerable<DomObject> grnd = child.GetChildren();

						foreach (DomObject domChild in grnd)
						{
							IBoundable boundable = domChild.CreateInterface<IBoundable>();

							if (boundable != null)
								boundables.Add(boundable);
						}
					}
				}
				return boundables;
			}
		}

		/// <summary>
		/// Recursive function to collect the IBoundable objects in a namespace</summary>
		private void FindBoundables(DomObject obj, IList<IBoundable> boundables)
		{
			// The search stops at the first boundable on each branch, so boundables nested below
			// it are covered by that node's own box.
			if (obj.CanCreateInterface<IBoundable>())
			{
				boundables.Add(obj.CreateInterface<IBoundable>());
			}
			else
			{
				IHierarchical hier = obj.CreateInterface<IHierarchical>();
				if (hier != null)
				{
					IEnumerable<DomObject> childobjs = hier.GetChildren();
					foreach (DomObject childobj in childobjs)
						FindBoundables(childobj, boundables);
				}
			}
		}

		private bool ExtendByWidthAndHeight(Box bbox)
		{
			float width = 0;
			float height = 0;

			// find width
			string widthStr = Annotations.GetWidth(InternalObject.Type);
			if (widthStr == null)
				return false;

			if (!float.TryParse(widthStr, NumberStyles.Float, CultureInfo.InvariantCulture, out width))
				return false;

			// find height
			string heightStr = Annotations.GetHeight(InternalObject.Type);
			if (heightStr == null)
				return false;

			if (!float.TryParse(heightStr, NumberStyles.Float, CultureInfo.InvariantCulture, out height))
				return false;

			// find largest
			float maxSize = Math.Max(width, height);
			// Width and height give a cube that holds the footprint at any rotation about its
			// centre. For example width 2 and height 4 give maxSize 4, diagonal sqrt(32) ≈ 5.66
			// and half-extent ≈ 2.83.
			float diagonal = (float)Math.Sqrt(2 * maxSize * maxSize);
			float size = diagonal * 0.5f;

			// create bbox
			Vec3F max = new Vec3F(size, size, size);
			Vec3F min = Vec3F.Neg(max);
			Box actualbbox = new Box(min, max);

			// apply annotation transform - if any
			ApplyAnnotationRotation(actualbbox);
			ApplyAnnotationTranslation(actualbbox);

			bbox.Extend(actualbbox);
			return true;
		}

		private bool ExtendByHeightAndRadius(Box bbox)
		{
			float radius = 0;
			float height = 0;

			// find radius
			string radiusStr = Annotations.GetRadius(InternalObject.Type);
			if (radiusStr == null)
				return false;

			if (!float.TryParse(radiusStr, NumberStyles.Float, CultureInfo.InvariantCulture, out radius))
				return false;

			// find height
			string heightStr = Annotations.GetHeight(InternalObject.Type);
			if (heightStr == null)
				return false;

			if (!float.TryParse(heightStr, NumberStyles.Float, CultureInfo.InvariantCulture, out height))
				return false;

			// half extents
			float halfHeight = height * 0.5f;

			// create bbox
			Box actualbbox = new Box(new Vec3F(-radius, -halfHeight, -radius), new Vec3F(radius, halfHeight, radius));

			// apply annotation transform - if any
			ApplyAnnotationRotation(actualbbox);
			ApplyAnnotationTranslation(actualbbox);

			bbox.Extend(actualbbox);
			return true;
		}
		private bool ExtendByRadius(Box bbox)
		{
			float radius = 0;

			// find radius
			string radiusStr = Annotations.GetRadius(InternalObject.Type);
			if (radiusStr == null)
				return false;

			if (!float.TryParse(radiusStr, NumberStyles.Float, CultureInfo.InvariantCulture, out radius))
				return false;


			// create bbox
			Box actualbbox = new Box(new Vec3F(-radius, -radius, -radius), new Vec3F(radius, radius, radius));

			// apply annotation transform - if any
			ApplyAnnotationRotation(actualbbox);
			ApplyAnnotationTranslation(actualbbox);

			bbox.Extend(actualbbox);

			return true;
		}
		private bool ExtendByWidth(Box bbox)
		{
			float width = 0;

			// find width
			string widthStr = Annotations.GetWidth(InternalObject.Type);
			if (widthStr == null)
				return false;

			if (!float.TryParse(widthStr, NumberStyles.Float, CultureInfo.InvariantCulture, out width))
				return false;

			// find largest
			float size = width * 0.5f;

			// create bbox
			Box actualbbox = new Box(new Vec3F(-size, -size, -size), new Vec3F(size, size, size));

			// apply annotation transform - if any
			ApplyAnnotationRotation(actualbbox);
			ApplyAnnotationTranslation(actualbbox);

			bbox.Extend(actualbbox);

			return true;
		}

		/// <summary>
		/// Applies a rotation transform specified in this object's annotation to the incoming bounding box</summary>
		private bool ApplyAnnotationRotation(Box bbox)
		{
			// get annotation string
			Vec3F euler = new Vec3F(0, 0, 0);

			string rotateStr = Annotations.GetRotation(InternalObject.Type);
			if (rotateStr == null)
				return false;

			// The annotation holds degrees as "x,y,z". A string with fewer than three
			// comma-separated parts makes the indexing below throw, and a part that fails to parse
			// leaves the box unrotated.
			const float degToRad = MathUtil.Pi / 180;
			string[] angles = rotateStr.Split(',');

			if (!float.TryParse(angles[0], NumberStyles.Float, CultureInfo.InvariantCulture, out euler.X))
				return false;

			if (!float.TryParse(angles[1], NumberStyles.Float, CultureInfo.InvariantCulture, out euler.Y))
				return false;

			if (!float.TryParse(angles[2], NumberStyles.Float, CultureInfo.InvariantCulture, out euler.Z))
				return false;

			euler.X *= degToRad;
			euler.Y *= degToRad;
			euler.Z *= degToRad;

			Matrix4F rotation = new Matrix4F();
			rotation.Rotation(euler);

			bbox.Transform(rotation);

			return true;
		}

		/// <summary>
		/// Applies a translation transform specified in this object's annotation to the incoming bounding box</summary>
		private bool ApplyAnnotationTranslation(Box bbox)
		{
			// get annotation string
			Vec3F translation = new Vec3F(0, 0, 0);

			string translationStr = Annotations.GetTranslation(InternalObject.Type);
			if (translationStr == null)
				return false;

			// Expects "x,y,z". Fewer than three parts throws, and a part that fails to parse
			// leaves the box where it was.
			string[] translationStrSplit = translationStr.Split(',');

			if (!float.TryParse(translationStrSplit[0], NumberStyles.Float, CultureInfo.InvariantCulture, out translation.X))
				return false;

			if (!float.TryParse(translationStrSplit[1], NumberStyles.Float, CultureInfo.InvariantCulture, out translation.Y))
				return false;

			if (!float.TryParse(translationStrSplit[2], NumberStyles.Float, CultureInfo.InvariantCulture, out translation.Z))
				return false;

			Matrix4F translationT = new Matrix4F(translation);

			bbox.Transform(translationT);

			return true;
		}


		#endregion
		#region Private Members
		private static Dictionary<DomComplexType, List<DomMetaElement>> s_objectRefInfo = new Dictionary<DomComplexType, List<DomMetaElement>>();

		#endregion
		
		private static ReentryGuard m_reentryGuard = new ReentryGuard(); 
	}
}
