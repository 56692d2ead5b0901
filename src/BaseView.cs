/*
 * Preloads the textures and sprites listed in preLoadTextures, from Resources or from
 * StreamingAssets through WWW, into two dictionaries keyed by asset path, and raises OnPreloaded
 * once every item has been handled. StartPreLoad starts one LoadAsset coroutine per item. Each
 * coroutine bumps a shared counter, and the one that brings it to the total fires completion.
 * OnDestroy destroys what the dictionaries hold. Two helper coroutines load a single
 * StreamingAssets image for subclasses, and one of them also swaps it onto a SpriteRenderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseView : MonoBehaviour {
	
	[Header("预加载的资源")]
	public BasePageManager.Asset[] preLoadTextures;
	
	/// <summary>
	/// Sprites are keyed by asset path, or by path plus "/" plus sprite name for the Sprites type;
	/// textures are keyed by asset path.
	/// </summary>
	public Dictionary<string,Sprite> loadedSprite = new Dictionary<string, Sprite>();
	public Dictionary<string,Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();
	
	/// <summary>
	/// Count of handled assets, compared with m_loadTotal by every LoadAsset coroutine.
	/// </summary>
	private int m_loadIndex;
	private int m_loadTotal;
	private bool m_IsPreLoaded;
	public bool isPreloaded{
		get{return m_IsPreLoaded;}
	}
	
	public event System.Action OnPreloaded;
	
	public virtual void StartPreLoad(){
		
		// With nothing to load, completion fires before StartPreLoad returns, so handlers added
		// afterwards miss the event and should check isPreloaded.
		if(preLoadTextures != null && preLoadTextures.Length > 0){
			m_loadTotal = preLoadTextures.Length;
			
			foreach(BasePageManager.Asset item in preLoadTextures){
				StartCoroutine(LoadAsset(item));
			}
		}else{
			PreLoadComplete();
		}
	}
	
	IEnumerator LoadAsset(BasePageManager.Asset asset){
		if(asset.folder == BasePageManager.AssetPath.Resources){
			switch(asset.type){
			case BasePageManager.AssetType.Sprite:
				// Paths already in the dictionary are skipped but still counted below.
				if(!loadedSprite.ContainsKey(asset.path)){
					ResourceRequest rr = Resources.LoadAsync<Sprite>(asset.path);
					yield return rr;
					if(rr.isDone) {
                        loadedSprite[asset.path] = rr.asset as Sprite;
                    }
				}
				break;
			case BasePageManager.AssetType.Texture2D:
				if(!loadedTexture2D.ContainsKey(asset.path)){
					ResourceRequest rr = Resources.LoadAsync<Texture2D>(asset.path);
					yield return rr;
					if(rr.isDone) loadedTexture2D[asset.path] = rr.asset as Texture2D;
				}
				break;
			case BasePageManager.AssetType.Sprites:
				// Sprites loads synchronously with LoadAll. The first sprite's texture is stored
				// under the path, and that entry also marks the sheet as loaded.
				if(!loadedTexture2D.ContainsKey(asset.path)){
					Sprite[] sprites = Resources.LoadAll<Sprite>(asset.path);
					for(int i = 0;i < sprites.Length;i ++){
						loadedSprite[asset.path+"/"+sprites[i].name] = sprites[i];	
					}
					loadedTexture2D[asset.path] = sprites[0].texture;
				}
				break;
			}
			m_loadIndex ++;
		}else{
			// check is false when the path is already cached, and the item is then counted without
			// a download.
			bool check = true;
            if (asset.type == BasePageManager.AssetType.Texture2D)
            {
                if (loadedTexture2D.ContainsKey(asset.path)) check = false;
            }
            else if (asset.type == BasePageManager.AssetType.Sprite)
            {
                if (loadedSprite.ContainsKey(asset.path)) check = false;
            }
            if (check)
            {

                WWW www = new WWW(FileUtil.streamingAssetPath + asset.path);
                yield return www;
                if (www.error == null || www.error.Length == 0)
                {
                    switch (asset.type)
                    {
                        case BasePageManager.AssetType.Texture2D:
                        case BasePageManager.AssetType.Sprite:

                            Texture2D tex = null;
                            if (asset.readable)
                            {
                                tex = www.texture;
                            }
                            else
                            {
                                tex = www.textureNonReadable;
                            }

                            tex.wrapMode = asset.warpMode == BasePageManager.WarpMode.Repeat ? TextureWrapMode.Repeat : TextureWrapMode.Clamp;
                            tex.filterMode = FilterMode.Bilinear;
                            loadedTexture2D[asset.path] = tex;

                            if (asset.type == BasePageManager.AssetType.Sprite)
                            {

                                // The sprite spans the whole texture at 100 pixels per unit and
                                // shares the texture stored above, which OnDestroy frees.
                                Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), asset.pivot, 100f, 0, asset.meshType);
                                loadedSprite[asset.path] = sprite;
                            }
                            break;
                    }
                }
                else
                {
                    // A failed download is logged and still counted, so a bad path does not stall
                    // completion.
                    print(www.error);
                }

                www.Dispose();
            }

            m_loadIndex ++;
        }
		
		// Whichever coroutine handles the last item fires completion after 0.1 seconds; e.g. with
		// three items, the third to finish sees 3 == 3.
		if(m_loadIndex == m_loadTotal){
			yield return new WaitForSeconds(0.1f);
			PreLoadComplete();
		}else{
			yield return new WaitForEndOfFrame();
		}
	}
	
	protected virtual void PreLoadComplete(){
		m_IsPreLoaded = true;
		if(OnPreloaded != null) OnPreloaded();
	}
	
	protected virtual void OnDestroy(){
		foreach(Sprite item in loadedSprite.Values){
			if(item != null){
				// Only sprites covering their whole texture are destroyed here. Sprites cut from a
				// larger sheet are left, and their textures are destroyed in the loop below.
				if(item.textureRect.width == item.texture.width && item.textureRect.height == item.texture.height){
					DestroyImmediate(item);
				}
			}
		}
		foreach(Texture2D item in loadedTexture2D.Values){
			if(item != null){
				DestroyImmediate(item);
			}
		}
		loadedSprite.Clear();
		loadedTexture2D.Clear();
	}
	
	protected IEnumerator LoadSpriteAndReplace(string url,SpriteRenderer sr, System.Action<Texture2D>callBack = null){
		WWW www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		
		if(www.isDone){
			if(sr){
				// An earlier unpacked sprite is destroyed along with its texture, while a packed
				// or missing sprite is just dropped. This happens before the error check, so a
				// failed load leaves the renderer empty.
				if(sr.sprite && !sr.sprite.packed && sr.sprite.texture) {
                    DestroyImmediate(sr.sprite.texture, false);
                    DestroyImmediate(sr.sprite, false);
                }else{
					sr.sprite = null;
				}
			}
			
			if(www.error == null || www.error.Length == 0){
				Texture2D tex 	   	 = www.textureNonReadable;
				tex.wrapMode  	 	 = TextureWrapMode.Clamp;
				if(sr) sr.sprite 		 = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),Vector2.one * 0.5f, 100f, 0, SpriteMeshType.FullRect);
				tex.name			 = url;
				// The callback also runs on failure, with null.
				if(callBack != null) callBack(tex);
			}else{
				if(callBack != null) callBack(null);
			}	
		}
		
		www.Dispose();
	}
	
	/// <summary>
	/// The texture is not added to loadedTexture2D, so OnDestroy does not free it; whoever receives
	/// it in the callback owns it.
	/// </summary>
	protected IEnumerator LoadTexture(string url,System.Action<Texture2D>callBack = null){
		WWW www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		
		if(www.isDone){
		
			if(www.error == null || www.error.Length == 0){
				Texture2D tex 	   	 = www.textureNonReadable;
				tex.wrapMode  	 	 = TextureWrapMode.Clamp;
				tex.name			 = url;
				if(callBack != null) callBack(tex);
			}else{
				if(callBack != null) callBack(null);
			}	
		}
		
		www.Dispose();
	}
}
