namespace NovelParser {}
