/*
 * Finds the content folder, then loads pictures, atlas sprites, drawn HUD glyphs, voice clips,
 * sound sets and a font from it, keeping results in static caches keyed by file name or stem.
 * Locate must run before anything else, since every path here is built from DataDir. Sound sets
 * reach the shared clip cache two ways: Clips decodes a set synchronously on first request, while
 * the PreloadSounds coroutine decodes every numbered set on a background thread and fills the same
 * cache from the main thread, skipping stems already there. The cached loaders store failures as
 * null or empty, so a missing file is not retried.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ChromeCompany
{
    // ONE loaded system for every picture and sound.
    internal static class Content
    {
        /// <summary>
        /// Set only by Locate; every loader builds its paths from it.
        /// </summary>
        public static string DataDir;
        /// <summary>
        /// True only when ready.txt exists in the folder Locate settled on; the loaders do not read
        /// it.
        /// </summary>
        public static bool Ready;

        // Where the content lives: an explicit folder, else cp-content beside the
        // plugin, else the per-user folder (which settings.cfg's DATA_DIR= may move).
        public static void Locate(string overrideDir)
        {
            // An explicit folder is taken as is, even without ready.txt; Ready then just reports
            // whether the marker is there.
            if (!string.IsNullOrEmpty(overrideDir))
            {
                DataDir = overrideDir;
                Ready = File.Exists(Path.Combine(DataDir, "ready.txt"));
                return;
            }
            // Any exception while resolving the plugin's own location is swallowed, and the search
            // falls through to the per-user folder.
            try
            {
                var beside = Path.Combine(Path.GetDirectoryName(typeof(Content).Assembly.Location) ?? "", "cp-content");
                if (File.Exists(Path.Combine(beside, "ready.txt")))
                {
                    DataDir = beside;
                    Ready = true;
                    return;
                }
            }
            catch (Exception) { }
            // The per-user default is set first, and settings.cfg can only replace it.
            var home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ChromeCompany");
            DataDir = Path.Combine(home, "cp-content");
            var settings = Path.Combine(home, "settings.cfg");
            // "DATA_DIR=" is nine characters, so Length > 9 requires a value after it; with
            // several matching lines the last one wins, and forward slashes become the platform
            // separator.
            if (File.Exists(settings))
                foreach (var line in File.ReadAllLines(settings))
                    if (line.StartsWith("DATA_DIR=", StringComparison.OrdinalIgnoreCase) && line.Length > 9)
                        DataDir = line.Substring(9).Trim().Replace('/', Path.DirectorySeparatorChar);
            Ready = File.Exists(Path.Combine(DataDir, "ready.txt"));
        }

        // stem_1.ext, stem_2.ext, ... in name order.
        private static List<string> Numbered(string stem, string ext) => Numbered(DataDir, stem, ext);

        /// <summary>
        /// The wildcard match is confirmed by requiring the part after "stem_" to be plain digits,
        /// since NumberStyles.None rejects signs, spaces and dots. Example: for stem "hit",
        /// "hit_3.wav" is kept and "hit_big.wav" is dropped. The sort is by name, so "hit_10" comes
        /// before "hit_2".
        /// </summary>
        private static List<string> Numbered(string dir, string stem, string ext)
        {
            var found = new List<string>();
            // A missing folder gives an empty list rather than an exception.
            if (!Directory.Exists(dir)) return found;
            foreach (var file in Directory.GetFiles(dir, stem + "_*" + ext))
                if (int.TryParse(Path.GetFileNameWithoutExtension(file).Substring(stem.Length + 1), NumberStyles.None, CultureInfo.InvariantCulture, out _))
                    found.Add(file);
            found.Sort(StringComparer.OrdinalIgnoreCase);
            return found;
        }

        private static string PathOf(string file) => Path.Combine(DataDir, file);

        // ----- pictures -----

        // Cut sheets + glyph atlases, loaded once. The rects map each part to its UV.
        private static readonly Dictionary<string, Texture2D> atlases = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Filled by Atlas at the same time as atlases, so Sprite can index it directly once Atlas
        /// has returned.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, Rect>> atlasParts
            = new Dictionary<string, Dictionary<string, Rect>>();
        /// <summary>
        /// A shared 4x4 white sprite, built on first need. It is returned for "-", for an unknown
        /// part and for a missing atlas.
        /// </summary>
        private static Sprite blank;

        /// <summary>
        /// Parts named "drawn:&lt;glyph&gt;" skip the atlas files entirely. Other parts get a new
        /// Sprite on each call; only the atlas texture is cached.
        /// </summary>
        public static Sprite Sprite(string atlas, string part)
        {
            // The HUD's glyphs are drawn here, never read from a file.
            if (part.StartsWith("drawn:"))
                return Drawn(part.Substring(6));
            if (part != "-")
            {
                // Atlas caches a null texture for a missing sheet, so the blank fallback below is
                // reached without touching the disk again.
                var texture = Atlas(atlas);
                if (texture != null && atlasParts[atlas].TryGetValue(part, out var uv))
                {
                    // The rect is stored bottom-up in atlas space. A sprite's rect
                    // also runs bottom-up but anchors at the TOP, so one flip here
                    // makes every glyph upright.
                    var rect = new Rect(uv.x * texture.width,
                        (1f - uv.yMax) * texture.height,
                        uv.width * texture.width, uv.height * texture.height);
                    // Example: uv from y 0.5 to 0.75 on a 512-pixel sheet gives y (1 - 0.75) * 512
                    // = 128 and height 128.
                    return UnityEngine.Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 100f);
                }
            }
            // Created lazily so no texture is made unless some lookup actually fails.
            if (blank == null)
            {
                var square = new Texture2D(4, 4);
                var whites = new Color[16];
                for (int i = 0; i < 16; i++) whites[i] = Color.white;
                square.SetPixels(whites);
                square.Apply();
                blank = UnityEngine.Sprite.Create(square, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            }
            return blank;
        }

        // One silhouette per glyph, built once. 4x4 subsamples per pixel draw the
        // curved edges soft; a bare threshold leaves the crescent stepped.
        private static readonly Dictionary<string, Sprite> drawn = new Dictionary<string, Sprite>();

        /// <summary>
        /// Each glyph is a test of whether a point in 64x64 space is inside the shape. Any name
        /// other than "eye" or "shield" gets the chevron.
        /// </summary>
        private static Sprite Drawn(string name)
        {
            if (drawn.TryGetValue(name, out var cached)) return cached;
            Func<float, float, bool> test;
            if (name == "eye")
            {
                // The outline is the band between two lens curves: the outer one has half-width 28
                // (784 = 28²) and half-height 16, the inner one 23.5 (552.25 = 23.5²) and 12.5.
                // Inside that band the glyph adds an iris ring of radius 6.5 to 9.8 and a centre
                // dot of radius 3.6.
                test = (x, y) =>
                {
                    float dx = x - 32f, dy = Mathf.Abs(y - 32f);
                    float r = Mathf.Sqrt(dx * dx + (y - 32f) * (y - 32f));
                    bool inside = Mathf.Abs(dx) <= 28f && dy <= 16f * (1f - dx * dx / 784f);
                    bool pupil = Mathf.Abs(dx) <= 23.5f && dy <= 12.5f * (1f - dx * dx / 552.25f);
                    if (inside && !pupil) return true;
                    return r >= 6.5f && r <= 9.8f || r <= 3.6f; // iris, pupil
                };
            }
            else if (name == "shield")
            {
                // Texture rows run bottom-up, so y = 5 is the tip. The width is 0 there and grows
                // as a square root up to half-width 21 at y = 34, then stays flat up to y = 58.
                test = (x, y) =>
                {
                    if (y > 58f || y < 5f) return false;
                    float half = y >= 34f ? 21f : 21f * Mathf.Sqrt((y - 5f) / 29f);
                    return Mathf.Abs(x - 32f) <= half;
                };
            }
            else // chevron
            {
                // Because dy is measured from the centre line, every band below is mirrored above
                // and below it. The slanted "lower" arm therefore appears twice.
                test = (x, y) =>
                {
                    float dy = Mathf.Abs(y - 32f);
                    if (x >= 6f && x <= 30f && dy <= 5.5f) return true;
                    if (x > 30f && x <= 42f && dy <= 5.5f + (x - 30f) * 0.55f) return true;
                    if (x >= 47f && x <= 60f && dy <= 1.6f) return true;
                    // the slanted lower arm
                    float along = (x - 46f) * 0.8f + (dy - 9f) * 0.6f;
                    float across = Mathf.Abs(-(x - 46f) * 0.6f + (dy - 9f) * 0.8f);
                    return along >= 0f && along <= 13f && across <= 1.6f;
                };
            }
            const int size = 64;
            var texture = new Texture2D(size, size, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp };
            var pixels = new Color32[size * size];
            // Example: a pixel whose 16 subsample points have 8 inside gets alpha 255 * 8 / 16 =
            // 127. Fully covered pixels reach 255, and empty ones 0.
            const int subs = 4;
            for (int py = 0; py < size; py++)
                for (int px = 0; px < size; px++)
                {
                    int hits = 0;
                    for (int j = 0; j < subs; j++)
                        for (int i = 0; i < subs; i++)
                            if (test(px + (i + 0.5f) / subs, py + (j + 0.5f) / subs)) hits++;
                    // The colour is always white, so the shape lives only in alpha and can be
                    // tinted by whatever draws it.
                    pixels[py * size + px] = new Color32(255, 255, 255, (byte)(255 * hits / (subs * subs)));
                }
            texture.SetPixels32(pixels);
            texture.Apply();
            // Cached by glyph name, so each glyph is rasterised once per session.
            return drawn[name] = UnityEngine.Sprite.Create(texture, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Reads &lt;atlas&gt;.png and &lt;atlas&gt;.parts.txt together, and needs both. Each
        /// useful line holds five space-separated fields, a part name then x0 y0 x1 y1 in 0..1
        /// atlas space, parsed with the invariant culture; lines with another field count are
        /// skipped.
        /// </summary>
        private static Texture2D Atlas(string atlas)
        {
            // A cached null also counts as done, so a missing or broken sheet is read only once.
            if (atlases.TryGetValue(atlas, out var done)) return done;
            var parts = new Dictionary<string, Rect>();
            long stopwatch = Hitch.Now;
            try
            {
                var png = PathOf(atlas + ".png");
                var txt = PathOf(atlas + ".parts.txt");
                if (File.Exists(png) && File.Exists(txt))
                {
                    // LoadImage replaces the 2x2 placeholder size with the image's own.
                    done = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                    done.LoadImage(File.ReadAllBytes(png));
                    done.wrapMode = TextureWrapMode.Clamp;
                    foreach (var line in File.ReadAllLines(txt))
                    {
                        var f = line.Split(' ');
                        if (f.Length != 5) continue;
                        float x0 = float.Parse(f[1], CultureInfo.InvariantCulture), y0 = float.Parse(f[2], CultureInfo.InvariantCulture);
                        float x1 = float.Parse(f[3], CultureInfo.InvariantCulture), y1 = float.Parse(f[4], CultureInfo.InvariantCulture);
                        parts[f[0]] = Rect.MinMaxRect(x0, y0, x1, y1);
                    }
                }
            }
            catch (Exception e)
            {
                // On a parse or read error the texture is discarded, but any parts read before the
                // failure stay in atlasParts; Sprite still returns the blank because the texture
                // is null.
                Plugin.Log.LogWarning($"Could not read {atlas}: {e.Message}");
                done = null;
            }
            // Always stored, even empty, so Sprite's atlasParts[atlas] lookup cannot miss after
            // Atlas ran.
            atlasParts[atlas] = parts;
            Hitch.Add("atlas read", stopwatch);
            return atlases[atlas] = done;
        }

        // Voice comes as .ogg. A loose override/<stem>.ogg plays alone; else the
        // numbered override tracks, else the numbered ones in the content folder.
        public static System.Collections.IEnumerator LoadVoice(string stem, List<AudioClip> into)
        {
            // A coroutine that the caller must run; clips are added to into as each request
            // completes, in file order.
            if (!Directory.Exists(DataDir)) yield break;
            var loose = Path.Combine(DataDir, "override", stem + ".ogg");
            // The numbered tracks in the main folder are looked at only when the override folder
            // has neither numbered tracks nor a loose file.
            var tracks = Numbered(Path.Combine(DataDir, "override"), stem, ".ogg");
            if (tracks.Count == 0 && !File.Exists(loose)) tracks = Numbered(stem, ".ogg");
            var files = File.Exists(loose) ? new List<string> { loose } : tracks;
            foreach (var path in files)
            {
                // UnityWebRequest needs a URI, so the local path is converted to a file URI first.
                // The using block disposes each request before the next one starts.
                using (var request = UnityWebRequestMultimedia.GetAudioClip(new Uri(path).AbsoluteUri, AudioType.OGGVORBIS))
                {
                    yield return request.SendWebRequest();
                    // A failed file is logged and skipped; the remaining files still load.
                    if (request.result != UnityWebRequest.Result.Success)
                    {
                        Plugin.Log.LogWarning($"Could not read {Path.GetFileName(path)}: {request.error}");
                        continue;
                    }
                    var clip = DownloadHandlerAudioClip.GetContent(request);
                    if (clip != null) { clip.name = Path.GetFileNameWithoutExtension(path); into.Add(clip); }
                }
            }
        }

        // same.txt maps a file name to another whose pixels it shares
        // ("name = target"); used when the name itself is not on disk.
        private static Dictionary<string, string> same;

        // Every picture is one cached Texture2D, loaded on first use and never
        // released.
        private static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        // Pixels shared between names: one decode, one texture, referenced twice.
        private static readonly Dictionary<string, Texture2D> sharedTextures = new Dictionary<string, Texture2D>();
        /// <summary>
        /// Parsed once on first use, with case-insensitive names. Text left of the first '=' is the
        /// name and the rest is the target, both trimmed. Lines with no '=' or starting with '='
        /// are ignored, and a repeated name keeps its last target. A read error leaves whatever was
        /// parsed so far.
        /// </summary>
        private static Dictionary<string, string> Same()
        {
            if (same != null) return same;
            same = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                var file = PathOf("same.txt");
                if (File.Exists(file))
                    foreach (var line in File.ReadAllLines(file))
                    {
                        int at = line.IndexOf('=');
                        if (at > 0) same[line.Substring(0, at).Trim()] = line.Substring(at + 1).Trim();
                    }
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning($"Could not read same.txt: {e.Message}");
            }
            return same;
        }
        // `linear`: data packed into a "picture", read without sRGB conversion.
        // Pictures stay sRGB.
        public static Texture2D Texture(string file, bool linear = false, bool normalMap = false)
        {
            // The cache key adds the flags, for example "wall.png|l|n", so one file may be loaded
            // up to four ways.
            if (string.IsNullOrEmpty(file)) return null;
            var flags = (linear ? "|l" : "") + (normalMap ? "|n" : "");
            var entry = file + flags;
            if (textures.TryGetValue(entry, out var shown)) return shown;
            try
            {
                var path = PathOf(file);
                // The alias is consulted only when the requested file itself is absent.
                if (!File.Exists(path)
                    && Same().TryGetValue(file, out var alias))
                {
                    // Keyed by TARGET + the flags that change the pixels, so the
                    // sRGB picture and its linear data twin stay apart.
                    var key = alias + flags;
                    if (sharedTextures.TryGetValue(key, out var pooled)) return textures[entry] = pooled;
                    path = PathOf(alias);
                    if (File.Exists(path))
                    {
                        // The recursion finds the target on disk, so it loads directly and also
                        // caches the texture under the target's own entry.
                        var aliased = Texture(alias, linear, normalMap);
                        sharedTextures[key] = aliased;
                        return textures[entry] = aliased;
                    }
                }
                // When neither the file nor an existing alias target is found, shown is still null
                // here, and that null is cached below.
                if (File.Exists(path))
                {
                    long stopwatch = Hitch.Now;
                    // The last argument makes the texture linear when asked, and mipmaps are
                    // enabled for every picture.
                    shown = new Texture2D(2, 2, TextureFormat.RGBA32, true, linear);
                    shown.LoadImage(File.ReadAllBytes(path));
                    if (normalMap)
                    {
                        // Normal map in the Unity layout: R in A, G flipped in G
                        // (remapped on level 0; the mips are rebuilt from it).
                        var n = shown.GetPixels32();
                        // Example: a source pixel (200, 100, 255) becomes (255, 155, 255, 200).
                        for (int i = 0; i < n.Length; i++)
                            n[i] = new Color32(255, (byte)(255 - n[i].g), 255, n[i].r);
                        shown.SetPixels32(n);
                    }
                    // Apply(true) uploads the pixels and recomputes the mip levels from the edited
                    // level 0.
                    shown.Apply(true);
                    Hitch.Add("picture read", stopwatch);
                }
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning($"Could not read {file}: {e.Message}");
                shown = null;
            }
            return textures[entry] = shown;
        }

        // Sound sets, decoded once per stem (and once per gain/bass-cut mix).
        private static readonly Dictionary<string, AudioClip[]> clips = new Dictionary<string, AudioClip[]>();
        /// <summary>
        /// Counts clips built by PreloadSounds only; Clips adds nothing to it.
        /// </summary>
        public static int SoundsAhead;
        public static string SoundReport = "not started";

        public static AudioClip[] Clips(string stem, float gain) => Clips(stem, gain, 0f);

        // A louder, optionally bass-cut copy of a set, soft-clipped with tanh;
        // cached per setting.
        public static AudioClip[] Clips(string stem, float gain, float bassCut)
        {
            // A gain of at most 1.01 with no bass cut uses the plain shared set unchanged.
            if (gain <= 1.01f && bassCut <= 0f) return Clips(stem);
            var key = $"{stem}@{gain:0.00}/{bassCut:0}";
            if (clips.TryGetValue(key, out var done)) return done;
            var read = Clips(stem);
            var loud = new AudioClip[read.Length];
            for (int i = 0; i < read.Length; i++)
            {
                // The original clip stays in place unless the whole processing step succeeds, so a
                // failure keeps the unprocessed sound.
                loud[i] = read[i];
                try
                {
                    var data = new float[read[i].samples * read[i].channels];
                    if (!read[i].GetData(data, 0)) continue;
                    if (bassCut > 0f)
                    {
                        // Two one-pole high-passes in series (12 dB/oct).
                        int ch = Mathf.Max(1, read[i].channels);
                        // Standard RC high-pass coefficient: rc = 1/(2π·fc) and a = rc/(rc + dt).
                        // Example: fc 100 Hz at 48000 Hz gives a ≈ 0.987.
                        float rc = 1f / (6.2831855f * bassCut);
                        float dt = 1f / Mathf.Max(1, read[i].frequency);
                        float a = rc / (rc + dt);
                        // Samples are interleaved, so each channel is walked with stride ch and
                        // its own filter state. The state is reset for each channel and each pass.
                        for (int pass = 0; pass < 2; pass++)
                            for (int c = 0; c < ch; c++)
                            {
                                float prevIn = 0f, prevOut = 0f;
                                for (int s = c; s < data.Length; s += ch)
                                {
                                    float x = data[s];
                                    float y = a * (prevOut + x - prevIn);
                                    prevIn = x;
                                    prevOut = y;
                                    data[s] = y;
                                }
                            }
                    }
                    // Gains below 1 are raised to 1, so this path never makes a sound quieter.
                    // With a bass cut alone, tanh still compresses peaks softly. Example: a sample
                    // of 0.5 at gain 2 becomes tanh(1) ≈ 0.76, and every output stays within
                    // -1..1.
                    float boost = Mathf.Max(1f, gain);
                    for (int s = 0; s < data.Length; s++) data[s] = (float)Math.Tanh(data[s] * boost);
                    var clip = AudioClip.Create(read[i].name + "_loud", read[i].samples, read[i].channels,
                        read[i].frequency, false);
                    clip.SetData(data, 0);
                    loud[i] = clip;
                }
                catch (Exception e) { Plugin.Log.LogWarning($"Could not raise {read[i].name}: {e.Message}"); }
            }
            return clips[key] = loud;
        }

        /// <summary>
        /// Loads stem_N.wav files in name order. Files that fail are logged and left out, and the
        /// result is cached even when empty, so later calls return the same array.
        /// </summary>
        public static AudioClip[] Clips(string stem)
        {
            if (clips.TryGetValue(stem, out var done)) return done;
            var found = new List<AudioClip>();
            long stopwatch = Hitch.Now;
            if (Directory.Exists(DataDir))
                foreach (var file in Numbered(stem, ".wav"))
                {
                    try { found.Add(ReadWav(file)); }
                    catch (Exception e) { Plugin.Log.LogWarning($"Could not read {Path.GetFileName(file)}: {e.Message}"); }
                }
            // The elapsed time is reported only when something was actually read.
            if (found.Count > 0) Hitch.Add($"sound read ({stem})", stopwatch);
            return clips[stem] = found.ToArray();
        }

        private static AudioClip ReadWav(string path)
        {
            int channels, rate;
            var samples = DecodeWav(path, out channels, out rate);
            // Loaded fully up front, not streamed, so nothing re-reads the file
            // while it plays.
            var clip = AudioClip.Create(Path.GetFileNameWithoutExtension(path), samples.Length / channels, channels, rate, false);
            clip.SetData(samples, 0);
            return clip;
        }

        // Decodes one wav to interleaved floats: 8/16/24/32-bit PCM and 32-bit
        // float.
        private static float[] DecodeWav(string path, out int channelsOut, out int rateOut)
        {
            var bytes = File.ReadAllBytes(path);
            // These defaults apply if no "fmt " chunk appears before "data".
            int channels = 2, rate = 48000, bits = 16, format = 1, data = -1, length = 0;
            int at = 12; // past "RIFF" + size + "WAVE"
            while (at + 8 <= bytes.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(bytes, at, 4);
                int size = BitConverter.ToInt32(bytes, at + 4);
                if (id == "fmt ")
                {
                    format = BitConverter.ToUInt16(bytes, at + 8);
                    channels = BitConverter.ToUInt16(bytes, at + 10);
                    rate = BitConverter.ToInt32(bytes, at + 12);
                    bits = BitConverter.ToUInt16(bytes, at + 22);
                    // In WAVE_FORMAT_EXTENSIBLE the real format code is the first two bytes of the
                    // sub-format GUID, 24 bytes into the chunk body. Reading it there makes
                    // extensible float files decode as float.
                    if (format == 0xFFFE && size >= 26) format = BitConverter.ToUInt16(bytes, at + 32);
                }
                else if (id == "data")
                {
                    data = at + 8;
                    // The length is clamped to the bytes actually present, so a truncated file
                    // decodes what it has.
                    length = Math.Min(size, bytes.Length - data);
                    break;
                }
                // RIFF pads each chunk to an even length, so odd sizes skip one extra byte.
                at += 8 + size + (size & 1);
            }
            if (data < 0) throw new InvalidDataException("no audio data");
            // Samples are read little-endian at their own width. Format 3 is IEEE float, 16, 24
            // and 32-bit are signed, and anything else is read as unsigned 8-bit centred on 128.
            int width = bits / 8;
            int count = length / width;
            var samples = new float[count];
            for (int i = 0; i < count; i++)
            {
                int offset = data + i * width;
                // Example 24-bit: bytes 00 00 80 sign-extend through sbyte to -8388608, which
                // gives -1.0.
                if (format == 3) samples[i] = BitConverter.ToSingle(bytes, offset);
                else if (bits == 16) samples[i] = BitConverter.ToInt16(bytes, offset) / 32768f;
                else if (bits == 24) samples[i] = ((bytes[offset] | bytes[offset + 1] << 8 | (sbyte)bytes[offset + 2] << 16)) / 8388608f;
                else if (bits == 32) samples[i] = BitConverter.ToInt32(bytes, offset) / 2147483648f;
                else samples[i] = (bytes[offset] - 128) / 128f;
            }
            channelsOut = Math.Max(1, channels);
            rateOut = rate;
            // Trimming to whole frames keeps AudioClip.Create's frame count consistent with the
            // data.
            if (samples.Length % channelsOut != 0) Array.Resize(ref samples, samples.Length - samples.Length % channelsOut);
            return samples;
        }

        // Every numbered sound set, decoded on a background thread. Only raw
        // samples cross the thread; clips are made on the main one, a few ms of
        // work per frame.
        public static System.Collections.IEnumerator PreloadSounds()
        {
            // A coroutine that reports progress through SoundReport and finishes only when every
            // set found has been handled.
            if (DataDir == null || !Directory.Exists(DataDir))
            {
                SoundReport = "no content";
                yield break;
            }
            // A stem is the name before the last underscore when the text after it is all digits.
            // Example: "door_open_2.wav" joins set "door_open".
            var sets = new Dictionary<string, List<string>>(StringComparer.Ordinal);
            foreach (var file in Directory.GetFiles(DataDir, "*.wav"))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                int cut = name.LastIndexOf('_');
                if (cut <= 0 || !int.TryParse(name.Substring(cut + 1), NumberStyles.None, CultureInfo.InvariantCulture, out _)) continue;
                var stem = name.Substring(0, cut);
                if (!sets.TryGetValue(stem, out var files)) sets[stem] = files = new List<string>();
                files.Add(file);
            }
            // Each queued item is a stem with one entry per decoded file: element 0 holds the
            // samples, and element 1 holds channels and rate.
            var done = new System.Collections.Concurrent.ConcurrentQueue<KeyValuePair<string, List<KeyValuePair<string, float[][]>>>>();
            var stems = sets.Keys.ToList();
            int decoded = 0;
            float began = Time.realtimeSinceStartup;
            // Only decoding runs on this thread. AudioClip calls stay on the main thread below,
            // which drains the queue.
            new System.Threading.Thread(() =>
            {
                foreach (var stem in stems)
                {
                    while (done.Count > 3) System.Threading.Thread.Sleep(5);
                    var files = sets[stem];
                    files.Sort(StringComparer.OrdinalIgnoreCase);
                    var output = new List<KeyValuePair<string, float[][]>>();
                    foreach (var file in files)
                    {
                        try
                        {
                            int channels, rate;
                            var samples = DecodeWav(file, out channels, out rate);
                            output.Add(new KeyValuePair<string, float[][]>(file, new[] { samples, new[] { (float)channels, rate } }));
                        }
                        catch (Exception) { }
                    }
                    done.Enqueue(new KeyValuePair<string, List<KeyValuePair<string, float[][]>>>(stem, output));
                    System.Threading.Interlocked.Increment(ref decoded);
                }
            })
            { IsBackground = true, Name = "ChromeCompany sounds", Priority = System.Threading.ThreadPriority.BelowNormal }.Start();
            int handled = 0;
            while (handled < stems.Count)
            {
                long pass = Hitch.Now;
                while (done.TryDequeue(out var made))
                {
                    handled++;
                    // A set is built only when no one has already loaded it through Clips and
                    // every one of its files decoded. Skipped sets are left for Clips to read,
                    // with logging, on first request.
                    if (!clips.ContainsKey(made.Key) && made.Value.Count == sets[made.Key].Count)
                    {
                        var clipsOut = new List<AudioClip>();
                        foreach (var sample in made.Value)
                        {
                            int channels = (int)sample.Value[1][0], rate = (int)sample.Value[1][1];
                            var clip = AudioClip.Create(Path.GetFileNameWithoutExtension(sample.Key), sample.Value[0].Length / channels,
                                channels, rate, false);
                            clip.SetData(sample.Value[0], 0);
                            clipsOut.Add(clip);
                        }
                        clips[made.Key] = clipsOut.ToArray();
                        SoundsAhead += clipsOut.Count;
                    }
                    // Stopwatch ticks are converted to milliseconds; once a frame has spent more
                    // than 6 ms, the rest of the queue waits for the next frame.
                    if ((Hitch.Now - pass) * 1000.0 / System.Diagnostics.Stopwatch.Frequency > 6) break;
                }
                yield return null;
            }
            SoundReport = SoundsAhead + " sound(s) in " + stems.Count + " set(s) read ahead in " + (Time.realtimeSinceStartup - began).ToString("0.0") + " s";
            Plugin.Log.LogInfo($"Warm-up: {SoundReport}.");
        }

        // Alpha is the brighter of r/g/b, so a black-or-bright sheet carries its
        // silhouette and its light in one picture.
        public static Texture2D GlowTexture(string stem)
        {
            // Not cached: each call decodes the file again and returns a new texture, so any
            // caching is up to the caller.
            try
            {
                var path = PathOf(stem + ".png");
                if (!File.Exists(path)) return null;
                var shown = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                shown.LoadImage(File.ReadAllBytes(path));
                var pixels = shown.GetPixels32();
                for (int i = 0; i < pixels.Length; i++)
                    pixels[i].a = (byte)Mathf.Max(pixels[i].r, Mathf.Max(pixels[i].g, pixels[i].b));
                shown.SetPixels32(pixels);
                shown.Apply();
                shown.wrapMode = TextureWrapMode.Clamp;
                return shown;
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning($"Could not read {stem}: {e.Message}");
                return null;
            }
        }

        // ----- the type -----

        // Read off the disk if present; otherwise the fallback.
        private static TMPro.TMP_FontAsset font;
        /// <summary>
        /// Set before the attempt, so a missing or failing font file is tried only once per
        /// session.
        /// </summary>
        private static bool fontTried;
        public static TMPro.TMP_FontAsset Font(TMPro.TMP_FontAsset fallback)
        {
            if (!fontTried)
            {
                fontTried = true;
                try
                {
                    var path = PathOf("font_raj.ttf");
                    if (File.Exists(path))
                        font = TMPro.TMP_FontAsset.CreateFontAsset(new UnityEngine.Font(path));
                }
                catch (Exception e)
                {
                    Plugin.Log.LogWarning($"Could not load the Cyberpunk font: {e.Message}");
                }
            }
            // With no font loaded, whatever fallback this call passes is returned, so different
            // callers can get different fallbacks.
            return font != null ? font : fallback;
        }
    }
}
