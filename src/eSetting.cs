// Index of a sound switch in WBData.Sound: 0 background music, 1 effects.
public enum eSetting { Bgm = 0, Effect = 1 }
