using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;

namespace ChromeCompany
{
	// Reads a view model file (rest pose, skinned meshes, animation clips) and plays it.
	//
	// A mesh is addressed by its own name, and a name with a dot in it ("hand.tether") is also
	// reached through the part before the dot. Hide, tint, measure and detach all take either.
	class ViewModel
	{
		public GameObject Root { get; private set; }

		readonly Transform[] bones;
		readonly Dictionary<string, SkinnedMeshRenderer> renderers = new Dictionary<string, SkinnedMeshRenderer>();
		readonly Dictionary<string, int> boneByName = new Dictionary<string, int>();
		readonly Dictionary<string, Clip> clips = new Dictionary<string, Clip>();

		// Parents by bone index, -1 for the root.
		int[] parentOf;

		// What the last mesh split by a rigparts row did, for diagnostics.
		public static string SplitInfo = "none";

		internal class Track
		{
			public int Bone;
			public bool Additive;
			public Vector3[] Pos;
			public Quaternion[] Rot;
			public Vector3[] Scale;
		}

		public class Clip
		{
			public string Name;
			public float Duration, Fps;
			public int Frames;
			internal Track[] Tracks;
			internal int[] PoseTrackOfBone;     // bone → its non-additive track, or -1
		}

		// Overlay layers. Each is its own playhead, advancing on its own on top of the main clip.
		class Layer
		{
			public Clip Clip;
			public float Time, Weight;
			public float Target, Speed = 1f;
			public float EaseIn, EaseOut = 0.06f;
			public bool Once;
			public bool[] Mask;                       // which bones this layer is written to
		}

		public Clip Current    => current;
		public float Progress  => current != null && current.Duration > 0f ? Mathf.Clamp01(time / current.Duration) : 1f;
		public bool Finished   => current == null || (!loop && time >= current.Duration);

		// Reads a model file. Null if the file is not there or cannot be read.
		public static ViewModel Load(string path, int layer, System.Func<string, SurfaceInfo, Material> materialFor, bool castShadows)
		{
			if (!File.Exists(path)) return null;

			long started = Hitch.Now;
			try
			{
				using (var r = new BinaryReader(File.OpenRead(path)))
					return new ViewModel(r, layer, materialFor, castShadows);
			}
			catch (System.Exception e)
			{
				Plugin.Log.LogWarning($"Could not load {Path.GetFileName(path)}: {e.Message}");
				return null;
			}
			finally { Hitch.Add("model built (" + Path.GetFileNameWithoutExtension(path) + ")", started); }
		}

		// The surfaces a model's meshes use, in the file's order. Empty if the file is from an older setup.
		public static List<SurfaceInfo> Surfaces(string path)
		{
			var surface = new List<SurfaceInfo>();
			using (var r = new BinaryReader(File.OpenRead(path)))
			{
				// This walks the same layout as the constructor but only keeps the surface
				// records. Both readers must stay in step with the file format.
				if (new string(r.ReadChars(4)) != "CCV4") return surface;
				int bones = r.ReadInt32();
				for (int i = 0; i < bones; i++)
				{
					r.ReadString();
					// 44 bytes: the parent index as an int, then position (3 floats), rotation (4
					// floats) and scale (3 floats), or 4 + 12 + 16 + 12. This skip must match what
					// the constructor reads per bone.
					r.BaseStream.Seek(44, SeekOrigin.Current);              // parent, local position, rotation, scale
				}
				int meshes = r.ReadInt32();
				for (int m = 0; m < meshes; m++)
				{
					r.ReadString();
					int vertices = r.ReadInt32();
					// 64 bytes per vertex: 12 for position, 12 for normal, 8 for uv, 16 for four
					// int bone indices and 16 for four float weights. If the vertex layout
					// changes, change this and the constructor together.
					r.BaseStream.Seek((long)vertices * 64, SeekOrigin.Current);    // position, normal, uv, four bone indices, four weights

					int triangles = r.ReadInt32();
					r.BaseStream.Seek((long)triangles * 4, SeekOrigin.Current);

					int subs = r.ReadInt32();
					for (int s = 0; s < subs; s++)
					{
						r.ReadInt32();
						var f = new SurfaceInfo { Kind = r.ReadString() };
						f.Colour    = new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), 1f);
						f.Metallic  = r.ReadSingle();
						f.Smoothness= r.ReadSingle();
						f.Glow      = new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), 1f);
						f.Albedo    = r.ReadString();
						f.Mask      = r.ReadString();
						f.Normal    = r.ReadString();
						f.GlowMap   = r.ReadString();
						surface.Add(f);
					}

					int binds = r.ReadInt32();
					// 68 bytes: a 4-byte bone index plus a 4x4 float matrix of 64 bytes.
					r.BaseStream.Seek((long)binds * 68, SeekOrigin.Current);       // an int and a matrix
				}
			}
			return surface;
		}

		ViewModel(BinaryReader r, int layer, System.Func<string, SurfaceInfo, Material> materialFor, bool castShadows)
		{
			if (new string(r.ReadChars(4)) != "CCV4")
				throw new InvalidDataException("content is from an older setup; run setup again");

			Root = new GameObject("ChromeCompany_ViewModel");

			// Bones.
			int boneCount = r.ReadInt32();
			bones        = new Transform[boneCount];
			restPos      = new Vector3[boneCount];
			restRot      = new Quaternion[boneCount];
			restScale    = new Vector3[boneCount];
			fromPos      = new Vector3[boneCount];
			fromRot      = new Quaternion[boneCount];
			fromScale    = new Vector3[boneCount];
			int[] parent = new int[boneCount];
			parentOf = parent;

			for (int i = 0; i < boneCount; i++)
			{
				string name = r.ReadString();
				parent[i]   = r.ReadInt32();
				restPos[i]  = ReadVec(r);
				restRot[i]  = ReadQuat(r);
				restScale[i]= ReadVec(r);
				bones[i] = new GameObject(name).transform;
				boneByName[name] = i;
			}
			// Parenting happens in a second pass, so a bone can name a parent that appears later
			// in the file.
			for (int i = 0; i < boneCount; i++)
			{
				// Passing false keeps the rest values as locals relative to the parent, not as
				// world values.
				bones[i].SetParent(parent[i] >= 0 ? bones[parent[i]] : Root.transform, false);
				bones[i].localPosition = restPos[i];
				bones[i].localRotation = restRot[i];
				bones[i].localScale    = restScale[i];
			}

			// Meshes — one skinned mesh renderer each.
			int meshCount = r.ReadInt32();
			for (int m = 0; m < meshCount; m++)
			{
				string name = r.ReadString();

				int vCount = r.ReadInt32();
				var vertices = new Vector3[vCount];
				var normals  = new Vector3[vCount];
				var uvs      = new Vector2[vCount];
				var weights  = new BoneWeight[vCount];
				for (int v = 0; v < vCount; v++)
				{
					vertices[v] = ReadVec(r);
					normals[v]  = ReadVec(r);
					uvs[v]      = new Vector2(r.ReadSingle(), r.ReadSingle());
					int b0 = r.ReadInt32(), b1 = r.ReadInt32(), b2 = r.ReadInt32(), b3 = r.ReadInt32();

					weights[v] = new BoneWeight
					{
						boneIndex0 = b0, boneIndex1 = b1, boneIndex2 = b2, boneIndex3 = b3,
						weight0 = r.ReadSingle(), weight1 = r.ReadSingle(), weight2 = r.ReadSingle(), weight3 = r.ReadSingle(),
					};
				}

				int triCount = r.ReadInt32();
				var tris = new int[triCount];
				for (int t = 0; t < triCount; t++) tris[t] = r.ReadInt32();

				int subCount = r.ReadInt32();
				var triEnd = new int[subCount];          // how many indices each material has
				var materials = new Material[subCount];
				for (int s = 0; s < subCount; s++)
				{
					triEnd[s] = r.ReadInt32();

					var surface = new SurfaceInfo { Kind = r.ReadString() };
					surface.Colour    = new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), 1f);
					surface.Metallic  = r.ReadSingle();
					surface.Smoothness= r.ReadSingle();
					surface.Glow      = new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), 1f);
					surface.Albedo    = r.ReadString();
					surface.Mask      = r.ReadString();
					surface.Normal    = r.ReadString();
					surface.GlowMap   = r.ReadString();
					materials[s] = materialFor(name, surface);

					// A `skip` surface draws none of its triangles; the negative count marks it.
					if (surface.Kind == "skip") triEnd[s] = -triEnd[s];
				}

				int bindCount = r.ReadInt32();
				var bonesUsed = new Transform[bindCount];
				var binds     = new Matrix4x4[bindCount];
				for (int b = 0; b < bindCount; b++)
				{
					bonesUsed[b] = bones[r.ReadInt32()];
					for (int c = 0; c < 4; c++)
						for (int row = 0; row < 4; row++)
							binds[b][c, row] = r.ReadSingle();
				}

				// A rigparts row may split this mesh at a bone: marks the bound bones at or below it.
				bool[] otherHalf = null;
				float split = 1f;
				foreach (var part in Sheets.Rigparts.All)
				{
					// Rows for other meshes, rows with no split bone, and rows that would not
					// darken are ignored. If several rows match, the last one wins.
					if (part.id != name || part.splitBone == "-" || part.otherDark >= 1f) continue;

					split = part.otherDark;
					otherHalf = new bool[bindCount];
					for (int b = 0; b < bindCount; b++)
						for (Transform t = bonesUsed[b]; t != null && t != Root.transform; t = t.parent)
							if (t.name == part.splitBone) { otherHalf[b] = true; break; }
				}

				// Group the triangles by material. In a split mesh, triangles with two or more corners on the
				// split bone's side keep the material; the rest go to a second submesh with a darkened copy.
				var indiceByMaterial = new List<int[]>();
				var materialBySub = new List<Material>();
				int a = 0;
				for (int s = 0; s < subCount; s++)
				{
					bool drawn = triEnd[s] > 0;
					// A skip surface still takes up its run of the shared index list, so the
					// offset advances by the absolute count even though nothing is copied.
					int end = Mathf.Abs(triEnd[s]);
					// For a skip surface the slice is empty, so it still gets an empty submesh and
					// keeps its material slot in order.
					var slice = new int[drawn ? end : 0];
					System.Array.Copy(tris, a, slice, 0, slice.Length);
					a += end;

					if (otherHalf == null || slice.Length == 0) { indiceByMaterial.Add(slice); materialBySub.Add(materials[s]); continue; }

					var thisHalf = new List<int>();
					var other    = new List<int>();
					for (int t = 0; t + 2 < slice.Length; t += 3)
					{
						int over = 0;
						for (int c = 0; c < 3; c++)
						{
							// Only the first bone influence of each corner decides the side.
							// Corners whose index falls outside the bound bones count as the other
							// side.
							int b = weights[slice[t + c]].boneIndex0;
							if (b >= 0 && b < bindCount && otherHalf[b]) over++;
						}
						// Two or three of the three corners must lie under the split bone for the
						// triangle to stay on the original material.
						var half = over >= 2 ? thisHalf : other;
						half.Add(slice[t]); half.Add(slice[t + 1]); half.Add(slice[t + 2]);
					}
					indiceByMaterial.Add(thisHalf.ToArray()); materialBySub.Add(materials[s]);
					if (other.Count > 0 && materials[s] != null)
					{
						var dark = new Material(materials[s]);
						// Only the colour channels are scaled; alpha is kept. For example, a split
						// of 0.5 turns (0.8, 0.6, 0.4) into (0.4, 0.3, 0.2).
						if (dark.HasProperty("_BaseColor"))   { var c = dark.GetColor("_BaseColor");   dark.SetColor("_BaseColor",    new Color(c.r * split, c.g * split, c.b * split, c.a)); }
						if (dark.HasProperty("_EmissiveColor")) { var x = dark.GetColor("_EmissiveColor"); dark.SetColor("_EmissiveColor", x * split); }
						indiceByMaterial.Add(other.ToArray()); materialBySub.Add(dark);
						SplitInfo = $"{name}: {thisHalf.Count / 3} triangle(s) kept, {other.Count / 3} darkened to {split}";
					}
				}

				materials = materialBySub.ToArray();

				var mesh = new Mesh();
				mesh.name = name;
				// 32-bit indices let a mesh have more than 65535 vertices.
				mesh.indexFormat = IndexFormat.UInt32;
				mesh.vertices = vertices;
				mesh.normals  = normals;
				mesh.uv = uvs;
				mesh.subMeshCount = indiceByMaterial.Count;
				for (int sm = 0; sm < indiceByMaterial.Count; sm++) mesh.SetTriangles(indiceByMaterial[sm], sm);
				// Tangents are computed from positions, normals, uvs and triangles, so they are
				// set up before this call.
				mesh.RecalculateTangents();
				mesh.boneWeights = weights;
				mesh.bindposes = binds;
				mesh.RecalculateBounds();

				var obj = new GameObject(name) { layer = layer };
				obj.transform.SetParent(Root.transform, false);
				var smr = obj.AddComponent<SkinnedMeshRenderer>();
				smr.sharedMesh = mesh;
				smr.bones = bonesUsed;
				smr.rootBone = Root.transform;
				smr.sharedMaterials = materials;
				// The bounds follow the animated pose, so parts swung far from the rest pose are
				// not culled.
				smr.updateWhenOffscreen = true;
				smr.shadowCastingMode = castShadows ? ShadowCastingMode.On : ShadowCastingMode.Off;
				smr.quality = SkinQuality.Bone4;
				renderers[name] = smr;
			}

			// Clips — one track set each.
			int clipCount = r.ReadInt32();
			for (int c = 0; c < clipCount; c++)
			{
				var clip = new Clip { Name = r.ReadString(), Duration = r.ReadSingle(), Fps = r.ReadSingle(), Frames = r.ReadInt32() };
				int trackCount = r.ReadInt32();
				clip.Tracks = new Track[trackCount];
				clip.PoseTrackOfBone = new int[boneCount];
				for (int b = 0; b < boneCount; b++) clip.PoseTrackOfBone[b] = -1;

				for (int t = 0; t < trackCount; t++)
				{
					var track = new Track { Bone = r.ReadInt32(), Additive = r.ReadBoolean() };
					track.Pos   = new Vector3[clip.Frames];
					track.Rot   = new Quaternion[clip.Frames];
					track.Scale = new Vector3[clip.Frames];
					for (int f = 0; f < clip.Frames; f++)
					{
						track.Pos[f]   = ReadVec(r);
						track.Rot[f]   = ReadQuat(r);
						track.Scale[f] = ReadVec(r);
					}
					clip.Tracks[t] = track;
					// If a bone has more than one non-additive track, the last one in the file is
					// the one the main playhead uses.
					if (!track.Additive) clip.PoseTrackOfBone[track.Bone] = t;
				}
				clips[clip.Name] = clip;
			}

			Plugin.Log.LogInfo($"View model: {boneCount} bones, {meshCount} meshes, {clipCount} clips.");
		}

		static Vector3 ReadVec(BinaryReader r)  => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		static Quaternion ReadQuat(BinaryReader r) => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());

		// Moves the main playhead to a fraction of its length and holds it there, with no blend.
		public void Seek(float fraction)
		{
			if (current == null) return;
			// A speed of zero holds the pose until the next Play, which sets a new speed.
			time = Mathf.Clamp01(fraction) * current.Duration;
			speed = 0f;
			blendLeft = 0f;
		}

		// Whether the file carries a clip by that name.
		public bool HasClip(string name) => clips.ContainsKey(name);

		// The clips the file carries, and each one's length.
		public IEnumerable<string> ClipNames => clips.Keys;
		public float DurationOf(string name) => clips.TryGetValue(name, out var clip) ? clip.Duration : 0f;

		// Where a bone sits in the model now, after the clips have played. Null if there is no bone by that name.
		public Transform Bone(string name) => boneByName.TryGetValue(name, out int i) ? bones[i] : null;

		// Plays one clip on the main playhead. `looping` repeats it, `playSpeed` scales how fast it runs,
		// and `blend` is seconds of easing in from wherever the pose is.
		public void Play(string clipName, bool looping, float playSpeed, float blend)
		{
			if (!clips.TryGetValue(clipName, out var clip)) return;

			// Snapshot the bones' locals now, so the new clip eases in from the current pose.
			for (int i = 0; i < bones.Length; i++)
			{
				fromPos[i]   = bones[i].localPosition;
				fromRot[i]   = bones[i].localRotation;
				fromScale[i] = bones[i].localScale;
			}
			// With nothing playing before, the snapshot has no earlier clip to ease from, so the
			// new clip starts at once.
			blendTotal = blendLeft = current == null ? 0f : blend;
			current = clip; time = 0f; loop = looping; speed = playSpeed;
		}

		// Drives an overlay layer: eases it toward `weight`, at `layerSpeed` clip-seconds per second.
		public void SetLayer(string clipName, float weight, float layerSpeed)
		{
			var layer = LayerFor(clipName);
			if (layer == null) return;
			layer.Target = weight; layer.Speed = layerSpeed;
		}

		// Plays an overlay clip once from the top — easing in over `easeIn` seconds and out over its final
		// `easeOut` — and removes it when it is done. An `easeIn` of zero starts it at full strength.
		public void PlayOnce(string clipName, float layerSpeed)
		{
			PlayOnce(clipName, layerSpeed, null, null, 0f, 0.06f);
		}

		// `maskBone` limits the overlay to that bone and everything below it; `alsoBone` adds a second
		// such branch.
		public void PlayOnce(string clipName, float layerSpeed, string maskBone, string alsoBone,
							 float easeIn, float easeOut)
		{
			var layer = LayerFor(clipName);
			if (layer == null) return;
			// A one-shot starts at full weight; its strength comes from the ease-in and ease-out
			// in Advance, not from Weight.
			layer.Once = true; layer.Time = 0f; layer.Weight = layer.Target = 1f;
			// The minimum of 0.01 keeps the ease-out division in Advance from dividing by zero.
			layer.Speed = layerSpeed; layer.EaseIn = easeIn; layer.EaseOut = Mathf.Max(0.01f, easeOut);
			layer.Mask = null;
			if (maskBone != null && boneByName.TryGetValue(maskBone, out int root))
			{
				int also = -1;
				if (alsoBone == null || !boneByName.TryGetValue(alsoBone, out also)) also = -1;
				layer.Mask = new bool[bones.Length];
				for (int i = 0; i < bones.Length; i++)
				{
					// The hop cap stops the walk if the parent chain ever loops, since a walk
					// upward from any bone normally ends at -1.
					for (int p = i, hops = 0; p >= 0 && hops < 256; hops++)
					{
						if (p == root || p == also) { layer.Mask[i] = true; break; }
						p = parentOf[p];
					}
				}
			}
		}

		// The bounds of a mesh, and whether any of its renderers is drawn. `name` matches the mesh and any
		// renderer named `name.*`.
		public bool Measure(string name, out bool drawn, out Bounds box)
		{
			drawn = false;
			box = default;
			bool any = false;
			foreach (var known in renderers)
				if (known.Key == name || known.Key.StartsWith(name + "."))
				{
					if (!any) box = known.Value.bounds; else box.Encapsulate(known.Value.bounds);
					// A renderer counts as drawn only if it is enabled and its object is active in
					// the hierarchy.
					drawn |= known.Value.enabled && known.Value.gameObject.activeInHierarchy;
					any = true;
				}
			return any;
		}

		public void SetVisible(string name, bool visible)
		{
			// Every renderer of a mesh.
			foreach (var known in renderers)
				if (known.Key == name || known.Key.StartsWith(name + "."))
				{
					known.Value.enabled = visible;
					if (visible) hidden.Remove(known.Key); else hidden.Add(known.Key);
				}
		}

		// Renderers SetVisible has switched off, so RestoreVisibility can keep them off.
		readonly System.Collections.Generic.HashSet<string> hidden = new System.Collections.Generic.HashSet<string>();

		// How many renderers are enabled and active.
		public int DrawnCount
		{
			get
			{
				int n = 0;
				foreach (var r in renderers.Values) if (r.enabled && r.gameObject.activeInHierarchy) n++;
				return n;
			}
		}

		// Puts every renderer's enabled flag back to what SetVisible last asked for.
		public void RestoreVisibility()
		{
			foreach (var item in renderers)
			{
				bool want = !hidden.Contains(item.Key);
				// The flag is written only when it differs from the wanted value, so unchanged
				// renderers are left alone.
				if (item.Value.enabled != want) item.Value.enabled = want;
			}
		}

		public void Tint(string name, Color colour)
		{
			// Every renderer of the mesh; white clears the tint.
			foreach (var known in renderers)
				if (known.Key == name || known.Key.StartsWith(name + "."))
				{
					// A null block removes the tint and lets the shared material's own colours
					// show.
					if (colour == Color.white) known.Value.SetPropertyBlock(null);
					else
					{
						var block = new MaterialPropertyBlock();
						block.SetColor("_BaseColor", colour);
						// Emission gets 60% of the tint, so a red of (1, 0, 0) glows at (0.6, 0,
						// 0).
						block.SetColor("_EmissiveColor", colour * 0.6f);
						known.Value.SetPropertyBlock(block);
					}
				}
		}

		// Bakes a mesh's renderers in their current pose into static copies under a new object. The
		// model's own renderers are left untouched. Null if no renderer matches.
		public GameObject Detach(string name)
		{
			GameObject obj = null;
			foreach (var known in renderers)
			{
				if (!(known.Key == name || known.Key.StartsWith(name + "."))) continue;
				var smr = known.Value;

				// The new parent sits at the first matching renderer's bounds centre, which acts
				// as its pivot.
				if (obj == null) { obj = new GameObject("ChromeCompany_" + name); obj.transform.position = smr.bounds.center; }

				var baked = new Mesh();
				smr.BakeMesh(baked);
				var piece = new GameObject(known.Key);
				piece.transform.SetPositionAndRotation(smr.transform.position, smr.transform.rotation);
				// Passing true keeps each piece where the model drew it in world space.
				piece.transform.SetParent(obj.transform, true);
				piece.AddComponent<MeshFilter>().sharedMesh = baked;
				var mr = piece.AddComponent<MeshRenderer>();
				mr.sharedMaterials = smr.sharedMaterials;
				mr.shadowCastingMode = ShadowCastingMode.Off;
			}
			return obj;
		}

		// Two-bone reach: bends the upper and fore bones so the end bone lands on the target position and
		// takes the target rotation, blended in by `weight`. Records the gap before solving.
		public void Reach(string upperName, string foreName, string endName,
						  Vector3 targetPosition, Quaternion targetRotation, float weight)
		{
			var upper = Bone(upperName); var fore = Bone(foreName); var end = Bone(endName);
			if (upper == null || fore == null || end == null) return;

			var up0 = upper.rotation; var fore0 = fore.rotation; var end0 = end.rotation;
			// Distances are multiplied by 100 to record them in centimetres. A gap of 0.035 is
			// logged as 3.5.
			LastReachGap  = Vector3.Distance(end.position, targetPosition) * 100f;
			LastReachTurn = Quaternion.Angle(end0, targetRotation);
			if (weight <= 0f) return;

			Vector3 p0 = upper.position, p1 = fore.position, p2 = end.position, goal = targetPosition;
			float l1 = (p1 - p0).magnitude, l2 = (p2 - p1).magnitude;
			if (l1 < 1e-4f || l2 < 1e-4f) return;

			// The target distance, pulled just inside the limit so the elbow never hits dead straight.
			float d = Mathf.Clamp((goal - p0).magnitude, 0.001f, l1 + l2 - 0.001f);

			float a0 = Mathf.Acos(Mathf.Clamp(Vector3.Dot((p2 - p0).normalized, (p1 - p0).normalized), -1f, 1f));
			float b0 = Mathf.Acos(Mathf.Clamp(Vector3.Dot((p0 - p1).normalized, (p2 - p1).normalized), -1f, 1f));
			// These are the law of cosines for the angle at the upper bone and the angle at the
			// elbow. With l1 = l2 = d = 1, both come out at 60 degrees.
			float a1 = Mathf.Acos(Mathf.Clamp((l2 * l2 - l1 * l1 - d * d) / (-2f * l1 * d), -1f, 1f));
			float b1 = Mathf.Acos(Mathf.Clamp((d  * d  - l1 * l1 - l2 * l2) / (-2f * l1 * l2), -1f, 1f));

			var bend = Vector3.Cross(p2 - p0, p1 - p0);
			// If the three joints are in a line, the cross product vanishes, so the bend plane
			// falls back to the upper bone's up axis.
			if (bend.sqrMagnitude < 1e-10f) bend = Vector3.Cross(p2 - p0, upper.up);
			bend.Normalize();

			upper.rotation = Quaternion.AngleAxis((a1 - a0) * Mathf.Rad2Deg, bend) * upper.rotation;
			fore.rotation  = Quaternion.AngleAxis((b1 - b0) * Mathf.Rad2Deg, bend) * fore.rotation;
			// After the elbow is bent to the right length, this swings the whole limb so the end
			// bone points at the goal.
			upper.rotation = Quaternion.FromToRotation(end.position - p0, goal - p0) * upper.rotation;
			end.rotation   = targetRotation;

			if (weight < 1f)
			{
				// The full solve is applied first and then blended from the pre-solve rotations,
				// so a weight of 0.5 lands halfway.
				var u = upper.rotation; var f = fore.rotation; var e = end.rotation;
				upper.rotation = Quaternion.Slerp(up0, u, weight);
				fore.rotation  = Quaternion.Slerp(fore0, f, weight);
				end.rotation   = Quaternion.Slerp(end0, e, weight);
			}
		}

		Clip current;
		readonly Vector3[] restPos, restScale;
		readonly Quaternion[] restRot;
		float time;
		bool loop;

		// Moves from here over each blend, so a change of clip eases instead of snapping.
		readonly Vector3[] fromPos, fromScale;
		readonly Quaternion[] fromRot;
		float blendLeft, blendTotal;

		// Overlay layers, on top of whatever the main clip has given each bone. One per clip, so two
		// requests to the same overlay reuse it rather than starting a second copy.
		readonly Dictionary<string, Layer> layers = new Dictionary<string, Layer>();

		// Overlays that have played their length out, gathered during Advance so the dictionary is not
		// changed while it is being read.
		readonly List<string> finishedLayers = new List<string>();

		// Main playhead speed; 1 is as recorded, 0 holds the pose.
		float speed = 1f;

		public static float LastReachGap, LastReachTurn;          // reach target gap (cm) and angle (deg) before the last solve
		Layer LayerFor(string clipName)
		{
			if (layers.TryGetValue(clipName, out var layer)) return layer;
			if (!clips.TryGetValue(clipName, out var clip)) return null;
			return layers[clipName] = new Layer { Clip = clip };
		}

		// Sets the main playhead's speed, as Play does; 0 holds the pose.
		public void SetSpeed(float playSpeed) => speed = playSpeed;

		// Advances at `playSpeed` from now on; below zero keeps the speed already set.
		public void Advance(float dt, float playSpeed)
		{
			if (playSpeed >= 0f) speed = playSpeed;
			Advance(dt);
		}

		public void Advance(float dt)
		{
			if (current == null) return;
			time += dt * speed;
			// Only clips longer than 0.05 seconds wrap. Shorter ones clamp at their end even when
			// looping.
			if (loop && current.Duration > 0.05f) time %= current.Duration;
			else if (time > current.Duration) time = current.Duration;

			blendLeft = Mathf.Max(0f, blendLeft - dt);
			// This runs from 1 at the start of a blend to 0 at its end, so the snapshot fades out.
			// For example, 0.1 seconds into a 0.3-second blend gives a value of about 0.67.
			float a = blendTotal > 0f ? blendLeft / blendTotal : 0f;

			// The two frames either side of the playhead, and how far between them it is.
			float frame = Mathf.Clamp(time * current.Fps, 0f, current.Frames - 1);
			int f0 = (int)frame;
			int f1 = Mathf.Min(f0 + 1, current.Frames - 1);
			// This stays between 0 and 1, so the unclamped lerps below never go past either
			// keyframe.
			float k = frame - f0;

			// A bone the clip has no pose track for goes back to its rest.
			for (int b = 0; b < bones.Length; b++)
			{
				Vector3 position = restPos[b];
				Vector3 scale = restScale[b];
				Quaternion rotation = restRot[b];
				// Bones keyed only by additive tracks get nothing here and fall back to rest.
				int t = current.PoseTrackOfBone[b];
				if (t >= 0)
				{
					var track = current.Tracks[t];
					position = Vector3.LerpUnclamped(track.Pos[f0], track.Pos[f1], k);
					rotation = Quaternion.SlerpUnclamped(track.Rot[f0], track.Rot[f1], k);
					scale    = Vector3.LerpUnclamped(track.Scale[f0], track.Scale[f1], k);
				}

				if (a > 0f)
				{
					position = Vector3.Lerp(position, fromPos[b], a);
					rotation = Quaternion.Slerp(rotation, fromRot[b], a);
					scale    = Vector3.Lerp(scale, fromScale[b], a);
				}
				bones[b].localPosition = position;
				bones[b].localRotation = rotation;
				bones[b].localScale = scale;
			}

			// Then the overlay layers, written over the same bones. Each keys only the bones its clip has
			// tracks for, limited to its mask.
			finishedLayers.Clear();
			foreach (var item in layers)
			{
				var layer = item.Value;
				if (layer.Clip.Duration <= 0f) continue;

				float influence;
				if (layer.Once)
				{
					layer.Time += dt * layer.Speed;
					if (layer.Time >= layer.Clip.Duration) { finishedLayers.Add(item.Key); continue; }

					// Full strength in the middle, easing in at the front and out at the end.
					influence = Mathf.Clamp01((layer.Clip.Duration - layer.Time) / layer.EaseOut);
					if (layer.EaseIn > 0f) influence = Mathf.Min(influence, Mathf.Clamp01(layer.Time / layer.EaseIn));
				}
				else
				{
					// Weight moves at 5 per second, so fading from 0 to 1 takes 0.2 seconds.
					layer.Weight = Mathf.MoveTowards(layer.Weight, layer.Target, dt * 5f);
					// A faded-out layer keeps its place in the dictionary but its playhead stops.
					if (layer.Weight <= 0.001f) continue;
					layer.Time = (layer.Time + dt * layer.Speed) % layer.Clip.Duration;
					influence = layer.Weight;
				}

				float layerFrame = Mathf.Clamp(layer.Time * layer.Clip.Fps, 0f, layer.Clip.Frames - 1);
				int l0 = (int)layerFrame;
				int l1 = Mathf.Min(l0 + 1, layer.Clip.Frames - 1);
				float lk = layerFrame - l0;
				foreach (var track in layer.Clip.Tracks)
				{
					// The mask is indexed by bone, so it only applies to this model's bone count.
					if (layer.Mask != null && !layer.Mask[track.Bone]) continue;
					var bone = bones[track.Bone];
					Vector3 position = Vector3.LerpUnclamped(track.Pos[l0], track.Pos[l1], lk);
					Quaternion rotation = Quaternion.SlerpUnclamped(track.Rot[l0], track.Rot[l1], lk);

					if (track.Additive)
					{
						bone.localPosition += position * influence;
						// Additive rotation is scaled by slerping from identity, so an influence
						// of 0 leaves the bone as the main clip set it.
						bone.localRotation = bone.localRotation * Quaternion.Slerp(Quaternion.identity, rotation, influence);
					}
					else
					{
						// Non-additive overlays pull the bone toward their pose; scale from
						// overlays is never applied.
						bone.localPosition = Vector3.Lerp(bone.localPosition, position, influence);
						bone.localRotation = Quaternion.Slerp(bone.localRotation, rotation, influence);
					}
				}
			}
			// Finished one-shots are removed here, after the loop over layers has ended.
			foreach (var finished in finishedLayers) layers.Remove(finished);
		}

		public void Destroy()
		{
			if (Root != null) Object.Destroy(Root);
		}
	}
}
