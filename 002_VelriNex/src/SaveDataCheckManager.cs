// 読み込んだセーブが旧形式(平文, 1行1キー)かどうか. 旧形式なら次の保存で新形式に書き直す.
public static class SaveDataCheckManager {
	public static bool oldData = false;
}
