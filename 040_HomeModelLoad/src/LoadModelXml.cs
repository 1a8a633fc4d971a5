/*
 * Builds ModelData from an XML model by streaming it with XmlReader. Count attributes on the root
 * size the element, material and LOD-node arrays up front. Child elements then fill those slots in
 * document order through running cursors, each handled by a helper that first reads its own
 * attributes and then consumes child nodes until it meets an end tag. Blend targets, blend shapes,
 * cloth data, LOD nodes and material attributes are stepped over with Skip.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Home.Model.Load {
	public static class LoadModelXml {
		/// <summary>
		/// Reads bare hexadecimal digits: "1A" gives 26, while a 0x prefix makes UInt32.Parse throw
		/// FormatException.
		/// </summary>
		public static uint ParseHash(string hash) {
            return UInt32.Parse(hash, NumberStyles.AllowHexSpecifier);
		}

		public static ModelData Load(string filename) {
			StreamReader streamReader = new StreamReader(filename);
			XmlReader reader = XmlReader.Create(streamReader);
			reader.MoveToContent();

			ModelData model = new ModelData();
			model.bound = new float[4];

			char majorVersion = '\0';
			char minorVersion = '\0';

			// Count attributes allocate arrays of empty objects. A file with more element or
			// material children than its counts throws IndexOutOfRangeException, and one without a
			// count leaves that array null.
			if (reader.HasAttributes) {
				while (reader.MoveToNextAttribute()) {
					if (reader.Name == "versionMajor") {
						// Char.Parse accepts exactly one character, so a version such as 10 throws
						// FormatException.
						majorVersion = Char.Parse(reader.Value);
					} else if (reader.Name == "versionMinor") {
						minorVersion = Char.Parse(reader.Value);
					} else if (reader.Name == "numElements") {
						model.elements = new ModelData.ElementData[Int32.Parse(reader.Value)];
						for (int i = 0; i < model.elements.Length; ++i) {
							model.elements[i] = new ModelData.ElementData();
							model.elements[i].bound = new float[4];
						}
					} else if (reader.Name == "numMaterials") {
						model.materials = new ModelData.MaterialData[Int32.Parse(reader.Value)];
						for (int i = 0; i < model.materials.Length; ++i)
							model.materials[i] = new ModelData.MaterialData();
					} else if (reader.Name == "numLodNodes") {
						model.lodNodes = new ModelData.LodNodeData[Int32.Parse(reader.Value)];
						for (int i = 0; i < model.lodNodes.Length; ++i) {
							model.lodNodes[i] = new ModelData.LodNodeData();
							model.lodNodes[i].bound = new float[4];
						}
					}
				}
			}

			// Returns null only when the major version isn't 1 and the minor version isn't 3; a
			// file marked 1.0 or 2.3 continues.
			if (majorVersion != '1' && minorVersion != '3') {
				return null;
			}

			int curElement = 0;
			int curMaterial = 0;
			bool skip = false;
			// reader.Skip leaves the reader on the node after the skipped subtree. Setting skip
			// makes the next pass handle that node without calling Read, which would step past it.
			while (skip || reader.Read()) {
				skip = false;
				switch (reader.NodeType) {
					case XmlNodeType.Element:
						if (reader.Name == "element") {
							LoadElement(reader, model.elements[curElement++]);
						} else if (reader.Name == "material") {
							LoadMaterial(reader, model.materials[curMaterial++]);
						} else if (reader.Name == "bound") {
							// Space-separated floats go into the four-slot model.bound; a fifth
							// value throws IndexOutOfRangeException.
							LoadUtils.Parse(reader.ReadString(), model.bound);
                        } else if (reader.Name == "lodNodes") {
                            // LOD node contents are never read, so the objects allocated from
                            // numLodNodes keep zero bounds.
                            reader.Skip();
                            skip = true;
						}

						break;
					// The first end tag met at this level ends loading and returns the model.
					case XmlNodeType.EndElement:
						// File reading is finished.
						return model;
				}
            }

			return model;
		}

		/// <summary>
		/// Attributes come first on the start tag, so numVertices and the array sizes are set
		/// before any vertexField or indices child needs them.
		/// </summary>
		private static void LoadElement(XmlReader reader, ModelData.ElementData element) {
			if (reader.HasAttributes) {
				while (reader.MoveToNextAttribute()) {
					if (reader.Name == "nameHash") {
						element.nameHash = ParseHash(reader.Value);
					} else if (reader.Name == "materialHash") {
						element.materialHash = ParseHash(reader.Value);
					} else if (reader.Name == "primitiveType") {
						element.primitiveType = UInt32.Parse(reader.Value);
					} else if (reader.Name == "numIndices") {
						// Only sizes the index array; the values come from the indices child.
						element.indices = new UInt16[UInt32.Parse(reader.Value)];
					} else if (reader.Name == "numVertices") {
						element.numVertices = UInt32.Parse(reader.Value);
					} else if (reader.Name == "vertexStride") {
						element.vertexStride = UInt32.Parse(reader.Value);
					} else if (reader.Name == "numVertexFields") {
						element.vertexStreams = new ModelData.VertexStreamData[UInt32.Parse(reader.Value)];
						for (int i = 0; i < element.vertexStreams.Length; ++i)
							element.vertexStreams[i] = new ModelData.VertexStreamData();
					} else if (reader.Name == "numBlendTargets") {
						// The blend targets are only allocated; their blendTarget children are
						// skipped below.
						element.blendTargets = new ModelData.BlendTargetData[UInt32.Parse(reader.Value)];
						for (int i = 0; i < element.blendTargets.Length; ++i) {
							element.blendTargets[i] = new ModelData.BlendTargetData();
						}
					} else if (reader.Name == "flags") {
						element.flags = UInt32.Parse(reader.Value);
					} else if (reader.Name == "endLodNodeIndex") {
						element.endLodNodeIndex = Int16.Parse(reader.Value);
					}
				}
			}

			int curVertStream = 0;

			bool skip = false;
			while (skip || reader.Read()) {
				skip = false;
				switch (reader.NodeType) {
					case XmlNodeType.Element:
						if (reader.Name == "indices") {
							LoadUtils.Parse(reader.ReadString(), element.indices);
						} else if (reader.Name == "vertexField") {
							// Vertex fields fill the preallocated streams in document order.
							LoadVertexStream(reader, element.numVertices, element.vertexStreams[curVertStream++]);
						} else if (reader.Name == "blendTarget") {
							reader.Skip();
							skip = true;
						} else if (reader.Name == "blendShape") {
							reader.Skip();
							skip = true;
						} else if (reader.Name == "bound") {
							LoadUtils.Parse(reader.ReadString(), element.bound);
						} else if (reader.Name == "clothData") {
                            reader.Skip();
							skip = true;
						}

						break;
					case XmlNodeType.EndElement:
						// An end tag finishes this element and hands control back to Load.
						return;
				}
			}
		}

		private static void LoadVertexStream(XmlReader reader, uint numVertices, ModelData.VertexStreamData vertexStream) {
			if (reader.HasAttributes) {
				while (reader.MoveToNextAttribute()) {
					if (reader.Name == "nameHash") {
						vertexStream.nameHash = ParseHash(reader.Value);
					} else if (reader.Name == "offset") {
						vertexStream.offset = UInt32.Parse(reader.Value);
					} else if (reader.Name == "type") {
						vertexStream.type = UInt32.Parse(reader.Value);
					} else if (reader.Name == "typeDesc") {
						// ignored
					} else if (reader.Name == "size") {
						vertexStream.size = UInt32.Parse(reader.Value);
					} else if (reader.Name == "normalized") {
						vertexStream.normalized = (UInt32.Parse(reader.Value) != 0);
					}
				}
			}

			// Floats per vertex component, indexed by type: 10 vertices of type 6 and size 4 need
			// 10 * 3 * 4 = 120 floats, and of type 2 and size 3 need 30. A type of 8 or more
			// throws IndexOutOfRangeException.
			int[] vertexTypeMultipliers = new int[8] {0, 1, 1, 1, 1, 1, 3, 1};
			vertexStream.data = new float[numVertices * vertexTypeMultipliers[vertexStream.type] * vertexStream.size];

			// The field's text holds all values for the stream, separated by spaces.
			LoadUtils.Parse(reader.ReadString(), vertexStream.data);
		}

		private static void LoadMaterial(XmlReader reader, ModelData.MaterialData material) {
			if (reader.HasAttributes) {
				while (reader.MoveToNextAttribute()) {
					if (reader.Name == "name") {
						material.filename = reader.Value;
					} else if (reader.Name == "materialHash") {
						material.materialHash = ParseHash(reader.Value);
					} else if (reader.Name == "instanceHash") {
						material.materialInstanceHash = ParseHash(reader.Value);
					} else if (reader.Name == "numConstants") {
						// Each constant takes four floats of constantData.
						uint numConstants = UInt32.Parse(reader.Value);
						material.constantHashes = new uint[numConstants];
						material.constantData = new float[numConstants * 4];
					} else if (reader.Name == "numTextures") {
						uint numTextures = UInt32.Parse(reader.Value);
						material.textureHashes = new uint[numTextures];
						material.textures = new ModelData.TextureData[numTextures];
						for (int i = 0; i < material.textures.Length; ++i)
							material.textures[i] = new ModelData.TextureData();
					} else if (reader.Name == "renderStateBits") {
						material.renderStateBits = UInt32.Parse(reader.Value);
					} else if (reader.Name == "sourceBlendFunc") {
						material.sourceBlendFunc = UInt16.Parse(reader.Value);
					} else if (reader.Name == "destBlendFunc") {
						material.destBlendFunc = UInt16.Parse(reader.Value);
					} else if (reader.Name == "alphaTestFunc") {
						material.alphaTestFunc = UInt32.Parse(reader.Value);
					} else if (reader.Name == "alphaTestRef") {
						// Floats use the invariant culture, so the decimal separator is always a
						// dot.
						material.alphaTestRef = Single.Parse(reader.Value, CultureInfo.InvariantCulture);
					}
				}
			}

			int curMatTexture = 0;

			bool skip = false;
			while (skip || reader.Read()) {
				skip = false;
				switch (reader.NodeType) {
					case XmlNodeType.Element:
						if (reader.Name == "constantNameHashes") {
							// LoadUtils.Parse always parses at least one token, even from empty
							// text, so zero-length arrays have to skip the node instead.
							if (material.constantHashes.Length > 0) {
								LoadUtils.ParseHex(reader.ReadString(), material.constantHashes);
							} else {
								reader.Skip();
								skip = true;
							}
						} else if (reader.Name == "constantData") {
							if (material.constantData.Length > 0) {
								LoadUtils.Parse(reader.ReadString(), material.constantData);
							} else {
								reader.Skip();
								skip = true;
							}
						} else if (reader.Name == "textureNameHashes") {
							if (material.textureHashes.Length > 0) {
								LoadUtils.ParseHex(reader.ReadString(), material.textureHashes);
							} else {
								reader.Skip();
								skip = true;
							}
						} else if (reader.Name == "texture") {
							// Texture children fill the preallocated textures in document order.
							LoadTexture(reader, material.textures[curMatTexture++]);
						} else if (reader.Name == "attributes") {
							reader.Skip();
							skip = true;
						}

						break;
					case XmlNodeType.EndElement:
						return;
				}
			}
		}

		private static void LoadTexture(XmlReader reader, ModelData.TextureData texture) {
			if (reader.HasAttributes) {
				while (reader.MoveToNextAttribute()) {
					if (reader.Name == "filename") {
						texture.filename = reader.Value;
					} else if (reader.Name == "wrapBits") {
						texture.wrapBits = UInt32.Parse(reader.Value);
					} else if (reader.Name == "borderColour") {
						// The border colour is written as hex and parsed like a hash.
						texture.borderColour = ParseHash(reader.Value);
					} else if (reader.Name == "lodMin") {
						texture.lodMin = Single.Parse(reader.Value, CultureInfo.InvariantCulture);
					} else if (reader.Name == "lodMax") {
						texture.lodMax = Single.Parse(reader.Value, CultureInfo.InvariantCulture);
					} else if (reader.Name == "lodBias") {
						texture.lodBias = Single.Parse(reader.Value, CultureInfo.InvariantCulture);
					}
				}
			}
		}

		private static ModelData LoadModelDataMDL(string filename) {
			return null;
		}
	}
}
