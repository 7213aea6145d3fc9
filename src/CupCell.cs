/*
 * Displays one cup in the scroller: UpdateContent recycles the previous pooled instance and
 * allocates the cup's UI prefab under entityParent, and UpdatePosition maps the scroll position
 * onto the cup animation, replayed on enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class CupCell : FancyScrollView.FancyScrollViewCell<CupConfig>
{

        public static readonly int Scroll = Animator.StringToHash("cup");

        [SerializeField] Animator animator;
        [SerializeField] Transform entityParent;

        GameObject entity;
        float currentPosition = 0;


        // 更新显示内容
        public override void UpdateContent(CupConfig itemData)
        {
            if (entity != null)
                ObjectPoolMgr.Instance.Recycle(entity);

            entity = ObjectPoolMgr.Instance.Alloc(itemData.uiPrefab,
                Vector3.zero, Quaternion.identity, entityParent, false);

            var rectTransform = entity.GetComponent<RectTransform>();
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;
        }

        // 更新滚动位置
        public override void UpdatePosition(float position)
        {
            currentPosition = position;
            animator.Play(Scroll, -1, position);
            // Speed zero holds the pose at the normalized time just set, so only scrolling moves
            // the animation.
            animator.speed = 0;
        }

        // GameObject 激活中会被调用
        void OnEnable() => UpdatePosition(currentPosition);

}
